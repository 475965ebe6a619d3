/*
 * Holds the data for one ball shot as public fields with no logic: speed, angle, distance, height,
 * time, shot types, the players involved, and 2D start, target, fall and hold points.
 */
using System;
using UnityEngine;

public class BallShotInfo
{
    public Boolean longShot;
    public float shotSpeed;
    public float shotAngle;
    public float shotDistance;
    public float maxHeight;
    public float shotTime;
    public ShotType shotType;
    public ShotType lastShotType;

    public BasePlayer shotOwner;
    public BasePlayer passOwner;
    public BasePlayer targetPlayer;
    public BasePlayer lastTouch;

    public Vector2 shotDirection;
    public Vector2 shotStart;
    public Vector2 shotTarget;
    public Vector2 fallPoint;
    public Vector2 holdPoint;
}
