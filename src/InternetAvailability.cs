/*
 * Polls a fixed address in an endless coroutine and exposes the outcome through IsReachable, which
 * stays false until the first check finishes.
 */
using System.Collections;
using UnityEngine;

public class InternetAvailability : MonoBehaviour
{
	
	const string _URL = "https://www.google.com";
	const float _TIMEOUT = 5f;
	bool isReachable;

	public bool IsReachable { get { return isReachable; } }

	void Start()
	{

		StartCoroutine(CheckConnection());
	}

	IEnumerator CheckConnection()
	{
		while (true)
		{

			WWW www = new WWW(_URL);

			// Each request gets exactly five seconds; a response still loading at that moment
			// counts as unreachable.
			yield return new WaitForSeconds(_TIMEOUT);
			if (www.isDone && www.bytesDownloaded > 0)
				InternetConnectionMessage();
			else
				NoInternetConnectionMessage();

		}
	}

	void InternetConnectionMessage()
	{

		isReachable = true;

	}

	void NoInternetConnectionMessage()
	{

		isReachable = false;
	}

}
