using UnityEngine;
using UnityEngine.Advertisements;

public static class Ads
{
    // the game's ad service id is not in the sources
    public static string gameId = "";

    public static void SetupZones(AdsZone[] zones)
    {
        if (!Advertisement.isInitialized)
            Advertisement.Initialize(gameId, Game.isTesting);
        foreach (AdsZone zone in zones)
            Advertisement.Load(zone.ToString());
    }
}
