/*
 * Picks a shoe colour at random from five fixed colours, each equally likely.
 */
using UnityEngine;

public static class PlayerMats
{
    static Color[] _shoes = { Color.black, Color.white, Color.red, Color.blue, Color.yellow };

    public static Color RandomShoeColor()
    {
        return _shoes[Random.Range(0, _shoes.Length)];
    }
}
