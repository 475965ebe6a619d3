/*
 * Plain data record for one game event: game state, timings, minute and frame, card state, pitch
 * points, region, team and the two players involved. It has no logic.
 */
using UnityEngine;

/****
* EVENT INFO CLASS 
****/

public class EventInfo
{
	public GameState state;
	public GameState olddState;
	public float realTime;
	public float eventTime;
	public int minute;
	public int eventFrame;
	public CardState cardState;
	public bool disability;
	public float goalDistance;	
	
	public Vector2 usePoint;
	public Vector2 linePoint;
	
	public Region useRegion;
	public BaseTeam userTeam;
	public BasePlayer actionOwner;
	public BasePlayer affected;
}
