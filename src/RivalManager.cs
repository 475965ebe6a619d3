using UnityEngine;

// The computer side's choices from its tactics: how far it moves up, its pace, and its level
public class RivalManager
{
    BaseTeam _team;
    DataTactics _tactics;

    public RivalManager(BaseTeam team, DataTactics tactics)
    {
        _team = team;
        _tactics = tactics ?? new DataTactics();
        _team.tactics = _tactics;
        _team.skill = Settings.current.gameLevel == GameLevel.easy ? 0.85f : 1f;
    }

    public void Loop()
    {
        int diff = _team.stats.score - _team.rivalTeam.stats.score;
        int minute = _team.system.minute;
        float m = _tactics.mentality;
        if (diff < 0 && minute > 60) m += 3f;
        else if (diff > 0 && minute > 70) m -= 3f;
        _team.mentality = m;
        _team.tempo = 1f - _tactics.tempo * 0.06f - (diff < 0 && minute > 75 ? 0.2f : 0f);
    }
}
