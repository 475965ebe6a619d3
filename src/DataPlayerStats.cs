/*
 * Serializable per-player record of four integer tallies plus a runtime Player link.
 */
using UnityEngine;

[System.Serializable]
public class DataPlayerStats
{
	public int id;
	public int mac;
	public int gol;
	public int asist;
	
	[System.NonSerialized]
	public Player player;

	public DataPlayerStats()
	{
	}
}
