/*
 * Builds an in-game player record from either a JSON node or a DataPlayer, holds it in a
 * PlayerData, and owns the scene object that shows the player. The JSON Load copies every stat as
 * given, while the DataPlayer Load fills fixed defaults and then derives the physical and
 * technical stats from two quality numbers through BuildDataProbs. CreateObj and DestroyObj manage
 * one BasePlayer instance at a time, and DestroyObj also unlocks any attached tactics handler.
 * GetTacticalPoint picks the tactics handler's point over the plain point field.
 */
using UnityEngine;
using SimpleJSON;
using System;

public class Player 
{
	public int squadId = 0;
	public bool isSquad = false;
	/// <summary>
	/// Fallback position, returned by GetTacticalPoint only while tacticsHandler is null.
	/// </summary>
	public TacticalPoint point = null;
	public TacticsEditorHandler tacticsHandler = null;
	/// <summary>
	/// Created in the constructor and never replaced, so the data property always hands out this
	/// same instance, which both Load overloads write into.
	/// </summary>
	private PlayerData _data;
	/// <summary>
	/// The BasePlayer component of the instance made by CreateObj; null before the first CreateObj
	/// and after DestroyObj.
	/// </summary>
	private BasePlayer _obj = null;

	public Player()
	{
		_data = new PlayerData();
	}

	/// <summary>
	/// These read the per section as it stands, so they reflect whatever the last Load wrote.
	/// </summary>
	public int id { get { return _data.per.id; } }
	public int number { get { return _data.per.number; } }
	public string name { get { return _data.per.name; } }
	public Texture photo { get { return _data.per.photo; } }

	public PlayerData data { get { return _data; } }
	public BasePlayer obj { get { return _obj; } }

	public void Load(JSONNode data)
	{
		_data.per.id = data["id"].AsInt;
		_data.per.team_id = data["team_id"].AsInt;
		_data.per.name = data["name"];
		_data.per.state = data["state"].AsInt;

		_data.per.birth = data["birth"].AsInt;
		// Age is the clock's current year minus the birth year, so it ignores whether the birthday
		// has passed.
		_data.per.age = DateTime.Now.Year - _data.per.birth;
		_data.per.contract = data["contract"].AsInt;
		_data.per.country = data["country"];
		_data.per.foot = (Foots)data["foot"].AsInt;
		_data.per.kilo = data["kilo"].AsInt;
		_data.per.length = data["length"].AsInt;
		_data.per.mainPos = (MainPos)data["mainPos"].AsInt;
		_data.per.number = data["number"].AsInt;
		_data.per.payment = data["payment"].AsInt;
		_data.per.price = data["price"].AsInt;
		// playPos holds slash-separated numbers such as "3/7", which add two TacticPos entries. A
		// piece that is not a number from 0 to 255 makes Convert.ToByte throw. Entries are
		// appended to the existing list, so a second Load adds to it.
		string[] poss = data["playPos"].Value.Split('/');
		foreach (string val in poss)
		{
			_data.per.playPos.Add((TacticPos)Convert.ToByte(val));
		}

		_data.phys.acceleration = data["acceleration"].AsInt;
		_data.phys.agility = data["agility"].AsInt;
		_data.phys.balance = data["balance"].AsInt;
		_data.phys.condition = data["condition"].AsInt;
		_data.phys.fitness = data["fitness"].AsInt;
		_data.phys.jumping = data["jumping"].AsInt;
		_data.phys.speed = data["speed"].AsInt;
		_data.phys.stamina = data["stamina"].AsInt;

		_data.tech.ballControl = data["ballControl"].AsInt;
		_data.tech.ballSteal = data["ballSteal"].AsInt;
		_data.tech.dribbling = data["dribbling"].AsInt;
		_data.tech.finishing = data["finishing"].AsInt;
		_data.tech.freekick = data["freekick"].AsInt;
		_data.tech.gkRate = data["gkRate"].AsInt;
		_data.tech.pass = data["pass"].AsInt;
		_data.tech.penalty = data["penalty"].AsInt;
		_data.tech.shot = data["shot"].AsInt;
		_data.tech.tricking = data["tricking"].AsInt;

		_data.mental.aggressive = data["aggressive"].AsInt;
		_data.mental.feel = data["feel"].AsInt;
		_data.mental.morale = data["morale"].AsInt;

		_data.stats.matchCount = data["mac_say"].AsInt;
		_data.stats.goal = data["gol"].AsInt;
		_data.stats.assist = data["asist"].AsInt;
		_data.stats.cardState = data["k_durum"].AsInt;
		_data.stats.disabilityState = data["s_durum"].AsInt;
	}

	public void Load(DataPlayer data)
	{
		// Unlike the JSON Load, size, foot, birth year, contract and money values here are fixed
		// constants, not taken from the input.
		_data.per.state = 1;
		_data.per.id = data.id;
		_data.per.team_id = data.takim_id;
		_data.per.name = data.ad;
		_data.per.skin = data.ten;
		_data.per.hair = data.sac;
		_data.per.head = data.kafa;

		_data.per.birth = 1990;
		_data.per.age = DateTime.Now.Year - _data.per.birth;
		_data.per.country = data.ulke;
		_data.per.foot = Foots.B;
		_data.per.kilo = 75;
		_data.per.length = 180;
		_data.per.mainPos = data.mevki;
		_data.per.playPos.Add(data.pozisyon);
		_data.per.number = data.num;
		_data.per.contract = 1;
		_data.per.payment = 250000;
		_data.per.price = 1000000;
		// Integer average of the raw teknik and hiz values, for example (75 + 80) / 2 = 77.
		// qualitySpeed below is computed separately from hiz.
		_data.per.quality = (data.teknik + data.hiz) / 2;

		_data.per.qualityTech = data.teknik;
		_data.per.qualitySpeed = (int)Geom.ApplyLimit(data.hiz, 68f, 80f);
		// Must come last, because it reads qualitySpeed, qualityTech and mainPos set above.
		BuildDataProbs();
	}

	/// <summary>
	/// Every physical stat gets 25% of qualitySpeed, and each technical stat gets 10% to 25% of
	/// qualityTech, with the percentage depending on mainPos. Convert.ToInt32 rounds a float to the
	/// nearest integer, with halves going to the even one: qualitySpeed 70 gives 17.5, which
	/// becomes 18.
	/// </summary>
	private void BuildDataProbs()
	{
		int tb = Convert.ToInt32((_data.per.qualitySpeed * 25f) / 100f);
		_data.phys.acceleration = tb;
		_data.phys.agility = tb;
		_data.phys.balance = tb;
		_data.phys.condition = tb;
		_data.phys.fitness = tb;
		_data.phys.jumping = tb;
		_data.phys.speed = tb;
		_data.phys.stamina = tb;
		// TECH DATA
		if (_data.per.mainPos == MainPos.G)
		{
			// For example, qualityTech 80 gives 16 here and gkRate 20. If mainPos is none of G, D,
			// M or F, no branch runs and the tech stats keep their earlier values.
			_data.tech.ballControl = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.ballSteal = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.dribbling = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.finishing = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.freekick = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.gkRate = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.pass = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.penalty = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.shot = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.tricking = Convert.ToInt32((_data.per.qualityTech * 10f) / 100f);
		}
		else if (_data.per.mainPos == MainPos.D)
		{
			_data.tech.ballControl = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.ballSteal = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.dribbling = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.finishing = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.freekick = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.gkRate = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.pass = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.penalty = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.shot = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
			_data.tech.tricking = Convert.ToInt32((_data.per.qualityTech * 15f) / 100f);
		}
		else if (_data.per.mainPos == MainPos.M)
		{
			_data.tech.ballControl = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.ballSteal = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.dribbling = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.finishing = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.freekick = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.gkRate = Convert.ToInt32((_data.per.qualityTech * 10f) / 100f);
			_data.tech.pass = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.penalty = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.shot = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.tricking = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
		}
		else if (_data.per.mainPos == MainPos.F)
		{
			_data.tech.ballControl = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.ballSteal = Convert.ToInt32((_data.per.qualityTech * 20f) / 100f);
			_data.tech.dribbling = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.finishing = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.freekick = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.gkRate = Convert.ToInt32((_data.per.qualityTech * 10f) / 100f);
			_data.tech.pass = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.penalty = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.shot = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
			_data.tech.tricking = Convert.ToInt32((_data.per.qualityTech * 25f) / 100f);
		}
	}
	
	public void CreateObj(UnityEngine.Object prefab)
	{
		// Removes any previous instance first, so a Player never owns two scene objects.
		DestroyObj();
		// The prefab must instantiate as a GameObject that carries a BasePlayer; otherwise the
		// cast or GetComponent yields null and the Initialize call below fails.
		_obj = (UnityEngine.Object.Instantiate(prefab) as GameObject).GetComponent<BasePlayer>();
		_obj.Initialize(this);
	}

	/// <summary>
	/// Also called by CreateObj, so the tactics handler is unlocked on every re-creation as well as
	/// on removal.
	/// </summary>
	public void DestroyObj()
	{
		if (_obj != null)
		{
			// Any exception from Destroy is swallowed, so _obj is still cleared.
			try
			{
				UnityEngine.Object.Destroy(_obj.gameObject);
			}
			catch { }
			_obj = null;
		}

		// Runs even when no object existed.
		if (tacticsHandler != null)
		{
			tacticsHandler.UnLocked();
		}
	}

	public TacticalPoint GetTacticalPoint()
	{
		return (tacticsHandler != null) ? tacticsHandler.point : point;
	}
}
