/*
 * Static holder for one match at a time, read from JSON. Load overwrites all sixteen integer
 * fields from keys of the same names, so each call replaces the previous match. Load does not
 * touch team1 and team2; they must be set elsewhere.
 */
using UnityEngine;
using SimpleJSON;

public static class Match2
{
	public static int  id;
	public static int  lig_id;
	public static int  hafta;
	public static int  hava;
	public static int  t1_id;
	public static int  t2_id;
	public static int  t1_skor;
	public static int  t2_skor;
	public static int  t1_gal_puan;
	public static int  t1_ber_puan;
	public static int  t1_mal_puan;
	public static int  t1_skor_puan;
	public static int  t2_gal_puan;
	public static int  t2_ber_puan;
	public static int  t2_mal_puan;
	public static int  t2_skor_puan;
	
	/// <summary>
	/// Typed as Team, unlike the DataTeam links used by GroupManager matches.
	/// </summary>
	public static Team  team1;
	public static Team  team2;
	
	public static void Load(JSONNode data)
	{
		id            = data["id"].AsInt;
		lig_id        = data["lig_id"].AsInt;
		hafta         = data["hafta"].AsInt;
		hava          = data["hava"].AsInt;
		t1_id         = data["t1_id"].AsInt;
		t2_id         = data["t2_id"].AsInt;
		t1_skor       = data["t1_skor"].AsInt;
		t2_skor       = data["t2_skor"].AsInt;
		t1_gal_puan   = data["t1_gal_puan"].AsInt;
		t1_ber_puan   = data["t1_ber_puan"].AsInt;
		t1_mal_puan   = data["t1_mal_puan"].AsInt;
		t1_skor_puan  = data["t1_skor_puan"].AsInt;
		t2_gal_puan   = data["t2_gal_puan"].AsInt;
		t2_ber_puan   = data["t2_ber_puan"].AsInt;
		t2_mal_puan   = data["t2_mal_puan"].AsInt;
		t2_skor_puan  = data["t2_skor_puan"].AsInt;		
	}

}
