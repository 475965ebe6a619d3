// Stands in for Unity Ads (UnityEngine.Advertisements), written from Ads' calls: records what is set up; shows nothing.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static string gameId;
        public static bool testMode;
        public static readonly List<string> placements = new List<string>();
        public static bool isInitialized { get; private set; }

        public static void Initialize(string id, bool test) { gameId = id; testMode = test; isInitialized = true; }
        public static void Load(string placementId) { if (!placements.Contains(placementId)) placements.Add(placementId); }
    }
}
