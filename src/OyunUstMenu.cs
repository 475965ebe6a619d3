/*
 * Holds the top bar and hides the replay button on wake. Its click opens ReplayMenu only when not
 * in client mode, not paused and no replay is already playing.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

// Top bar of the match: score, clock, team names and the replay button
public class OyunUstMenu : MonoBehaviour
{
    public static OyunUstMenu current;
    public BitControl btn_tekrar;

    BitControl _control;

    void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
        btn_tekrar.Text = "REPLAY";
        btn_tekrar.Visible = false;
        btn_tekrar.MouseClick += delegate(object sender, MouseEventArgs e)
        {
            if (!Game.IsClientMode() && !Game.isPause && !Game.system.recorder.isReplay)
                ReplayMenu.current.Show();
        };
    }

    public void Show()
    {
        _control.Visible = true;
    }
}
