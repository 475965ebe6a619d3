/*
 * Plain holder for rival, active player, timing, direction, target and radar data.
 */
using UnityEngine;

public class PressData {
	public BasePlayer rival;
	public BasePlayer activePlayer;
	public float rivalWaitTime;
	public float distance;
	public Vector2 direction;
	public Vector2 target;
	public Radar area;
}
