/*
 * Sets up the game once at startup: it initializes Game if needed, keeps the screen awake, caps
 * the frame rate at 60, registers two ad zones and loads settings and shop data, then loads
 * "_menu" once the splash screen has finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class Init : MonoBehaviour
{
    private void Start()
    {
        if (!Game.isInitialized)
        {
            Game.Initialize();
            Game.isTesting = Game.isPC;
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        Application.runInBackground = false;
        Ads.SetupZones(new AdsZone[2] { AdsZone.video, AdsZone.rewardedVideo });
        Settings.Load();
        ShopData.Load();
    }

    private void Update()
    {
        if (SplashScreen.isFinished)
        {
            SceneManager.LoadScene("_menu");
        }
    }
}
