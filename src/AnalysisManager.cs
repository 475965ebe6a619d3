using UnityEngine;

// Times a player's look at the game (how often he decides)
public class AnalysisManager
{
    float _interval;
    float _next;

    public AnalysisManager(BasePlayer player, float interval)
    {
        _interval = interval;
    }

    public void Reset()
    {
        _next = 0f;
    }

    // true when the player may take a new decision; the next one waits interval * factor
    public bool IsTime(float factor)
    {
        if (Time.time < _next) return false;
        _next = Time.time + _interval * factor * Random.Range(0.7f, 1.3f);
        return true;
    }

    public void Delay(float seconds)
    {
        _next = Time.time + seconds;
    }
}
