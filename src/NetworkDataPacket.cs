/*
 * Holds one network packet's id, raw bytes, delivery flags and participant ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkDataPacket
{
	public int packetId;
	public byte[] packetData ;
	public bool isAcknowledged;
	public bool isRecieved;
	public List<string> players = new List<string>();
}
