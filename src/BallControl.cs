/*
 * Holds the state of one ball-control action as plain public fields with no logic of its own:
 * flags for which kind of control or shot is allowed or under way, timing and direction values,
 * shot settings, and the transforms and target player involved.
 */
using UnityEngine;

public class BallControl
{
	public Anim anim;
	public BallControlType type;	
	//--------------------------------------
	public bool isControlOk;
	public bool isShotOk;
	public bool isDribbling;
	public bool isHandHold;
	public bool isGKJupm;
	public bool isMoving;
	public bool isMoveBody;
	public bool isInaction;
	
	//--------------------------------------
	public float controlTime;	
	public Vector2 goDirection;
	public Vector2 jumpPoint;
	public float controlDistance;
	
	//--------------------------------------	
	public float shotSpeed;
	public float shotAngle;
	public ShotType shotType;
	public Vector2 shotTarget;
	
	//--------------------------------------
	public Transform shotLimb;
	public Transform handObj;
	public Transform pivotObj;
	public BasePlayer targetPlayer;
}
