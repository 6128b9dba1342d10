/*
 * Supplies the player's email, access token and ID token; the email comes back either directly or
 * through a status callback, and an ID token needs a server client ID.
 */
using System;

namespace GooglePlayGames
{
	internal interface TokenClient
	{
		void SetRationale(string rationale);

		string GetEmail();

		void GetEmail(Action<GooglePlayGames.BasicApi.CommonStatusCodes, string> callback);
        
        string GetAccessToken();

		void GetIdToken(string serverClientId, Action<string> idTokenCallback);
	}
}
