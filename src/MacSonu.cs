/*
 * Shows the end-of-period panel and decides what its continue button does. Show takes a snapshot
 * of Game.system.state into _state and fills the title, the score line and each team's scorers.
 * Continue uses that snapshot, so Show must run before the button is clicked. After half time or
 * extra time only the panel closes, and a non-client also starts the next period. Otherwise the
 * match objects are removed and the "_menu" scene is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Bitverse.Unity.Gui;

// Half-time and full-time screen: the score, then on to the next half or back to the menus
public class MacSonu : MonoBehaviour
{
    public static MacSonu current;
    public BitControl btn_devam;

    BitControl _control;
    GameState _state;

    public BitControl control { get { return _control; } }

    void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
        btn_devam.MouseClick += delegate(object sender, MouseEventArgs e) { Continue(); };
    }

    public void Show()
    {
        _state = Game.system.state;
        BaseTeam h = Game.homeTeam, a = Game.awayTeam;
        _control.FindControl("_title").Text = _state == GameState.HalfTime ? "HALF TIME" : "FULL TIME";
        _control.FindControl("_score").Text = h.data.ad.ToUpper() + "  " + h.stats.score + " - " + a.stats.score + "  " + a.data.ad.ToUpper();
        _control.FindControl("_goals1").Text = Goals(h);
        _control.FindControl("_goals2").Text = Goals(a);
        // Any state other than HalfTime or ExtraTime labels the button CONTINUE.
        btn_devam.Text = _state == GameState.HalfTime ? "SECOND HALF" : _state == GameState.ExtraTime ? "EXTRA TIME" : "CONTINUE";
        _control.Visible = true;
    }

    public void Close()
    {
        _control.Visible = false;
    }

    string Goals(BaseTeam team)
    {
        string s = string.Empty;
        // Only players with at least one goal are listed, one per line. Trim drops the final
        // newline and leaves an empty string when nobody scored.
        foreach (BasePlayer p in team.playedPlayers)
            if (p.stats.goal > 0) s += p.data.per.surname + " " + p.GetGoals() + "\n";
        return s.Trim();
    }

    void Continue()
    {
        Close();
        // HalfTime leads to period 2 and ExtraTime to period 3.
        if (_state == GameState.HalfTime || _state == GameState.ExtraTime)
        {
            // on a client the server starts the next period
            if (!Game.IsClientMode()) Game.system.DefinePeriod(_state == GameState.HalfTime ? 2 : 3);
            return;
        }
        Game.startGame = false;
        GameLoader.current.RemoveGameObjects();
        SceneManager.LoadScene("_menu");
    }
}
