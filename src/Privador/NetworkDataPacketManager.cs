/*
 * Keeps one lazily created manager that records outgoing packets together with the participants
 * each was sent to. Packets are keyed by the first byte of their data. RegisterPacketWithData
 * stores a packet only if no stored one already has that id. CheckForPacketAcknowledge is a
 * polling coroutine over the stored packets.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;

namespace Privador
{
	public class NetworkDataPacketManager
	{
		private static NetworkDataPacketManager _instance = null;
		private bool initialized;
		private List<NetworkDataPacket> lstNetworkDataPacket = new List<NetworkDataPacket> ();
		/// <summary>
		/// Seconds between acknowledgement checks in CheckForPacketAcknowledge.
		/// </summary>
		private float sendPacketWaitTimer = 1.0f;
		private float sendPacketToPlayer = 0.2f;

		public NetworkDataPacketManager()
		{
		}

		public static NetworkDataPacketManager GetInstance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new NetworkDataPacketManager();
				}

				return _instance;
			}
		}

		public void RegisterPacketWithData(byte[] data, string[] participants)
		{
			if (lstNetworkDataPacket == null)
				lstNetworkDataPacket = new List<NetworkDataPacket> ();
			
			// The id is data[0], so ids range from 0 to 255. A packet whose first byte matches a
			// stored one is not added, and empty data throws IndexOutOfRangeException.
			bool containsPacket = lstNetworkDataPacket.Any (np => np.packetId == data [0]);

			if (!containsPacket) {
				NetworkDataPacket packet = new NetworkDataPacket ();

				packet.packetId = data [0];
				packet.packetData = data;
				packet.players = participants.ToList ();
				lstNetworkDataPacket.Add (packet);
				Debug.Log ("Network packet created with id : " + packet.packetId);
			}
		}

		IEnumerator CheckForPacketAcknowledge()
		{
			while (true) 
			{
				yield return new WaitForSeconds (sendPacketWaitTimer);

				// The coroutine ends as soon as one or fewer packets remain stored.
				if (lstNetworkDataPacket.Count > 1) 
				{
					for (int i=0; i<lstNetworkDataPacket.Count; i++) 
					{
						NetworkDataPacket networkPacket = lstNetworkDataPacket [i];

						if (networkPacket.players.Count > 1) {
						}
					}
				}
				else
				{
					yield break;
				}
			}
		}

		public void OnPacketRecieved(int packetId, string playerId)
		{
		}


		public void PacketAcknowledgedWithId(int id, string playerId)
		{
		}
	}
}
