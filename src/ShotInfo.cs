/*
 * Pairs an angle with a speed and has no behaviour of its own.
 */
using UnityEngine;

public class ShotInfo
{
    public float angle;
    public float speed;
}
