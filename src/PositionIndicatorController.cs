/*
 * Builds the match time line as a Unity component. Each accepted event becomes a child GameObject
 * with an EventIconHandler, placed along the control by its minute, and Reset destroys them all.
 * Awake sets the static current and caches the BitControl, which OnAddNewEvent needs.
 */
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

// Time line of the match events: an icon at the minute, above for the home team, below for the away team
public class PositionIndicatorController : MonoBehaviour
{
    public static PositionIndicatorController current;

    BitControl _control;
    List<EventIconHandler> _icons = new List<EventIconHandler>();

    void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
    }

    public void Reset()
    {
        foreach (EventIconHandler h in _icons) Destroy(h.gameObject);
        _icons.Clear();
    }

    public void OnAddNewEvent(EventInfo e)
    {
        string icon = IconName(e.state);
        // Only goals, offsides, outs, corners, free kicks and penalties get an icon; events in any
        // other state are dropped here.
        if (icon == null) return;

        // The name uses the current count, so icons are numbered in the order they arrive until
        // Reset clears the list.
        GameObject go = new GameObject("event " + _icons.Count);
        go.transform.parent = _control.transform;
        go.AddComponent<BitGroup>();
        EventIconHandler h = go.AddComponent<EventIconHandler>();
        h.info = e;
        h.content = e.minute + "'";
        // The x position is the minute over 120, clamped to 0..1. Minute 60 sits at half the
        // control's width, and anything past 120 stays at the right end.
        h.control.Location = new Point(_control.Size.Width * Mathf.Clamp01(e.minute / 120f), 0);
        // Home events show the icon in the upper slot and the others in the lower slot. The label
        // text goes on that same slot.
        bool home = e.userTeam == Game.homeTeam;
        h.ShowUpIcon(home ? icon : null);
        h.ShowBotIcon(home ? null : icon);
        h.control.FindControl(home ? "upIcon" : "botIcon").Text = h.content + " " + e.state.ToString().ToUpper();
        _icons.Add(h);
    }

    static string IconName(GameState s)
    {
        switch (s)
        {
            case GameState.Goal: return "ball";
            case GameState.Offside: return "offside";
            case GameState.Out: return "GIcon";
            case GameState.Corner: return "KIcon";
            case GameState.Freekick: return "DIcon";
            case GameState.Penalty: return "PIcon";
        }
        return null;
    }
}
