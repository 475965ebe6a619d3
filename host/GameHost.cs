/*
 * Drives the game from text commands on simulated time. Boot registers the `_init`, `_menu` and
 * game scenes, loads `_init`, and steps the runtime in 0.02 s frames until the active menu is
 * shown. Execute takes one command line, acts on a control found by path, runs simulated time and
 * returns the text from Screen. Screen and Find read the same list from Shown: every visible root
 * BitStage and its visible controls, depth first. Each control is keyed by a path of names, with
 * "#n" added where siblings share a name. A control counts as clickable when either of
 * BitControl's non-public MouseClick and MouseDown fields holds a value, read by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Bitverse.Unity.Gui;
using UnityEngine;
using UnityEngine.SceneManagement;

// Unity's part: scenes, the frame loop on simulated time, and the user's input as commands
public static class GameHost
{
    /// <summary>
    /// Seconds of simulated time per runtime step; Run, Boot and the key command all step in
    /// multiples of it.
    /// </summary>
    public const float Frame = 0.02f;
    /// <summary>
    /// Reflection handles that Clickable reads on each control; either field being non-null makes
    /// the control clickable and listed with "&gt; ".
    /// </summary>
    static readonly FieldInfo _click = typeof(BitControl).GetField("MouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
    static readonly FieldInfo _down = typeof(BitControl).GetField("MouseDown", BindingFlags.Instance | BindingFlags.NonPublic);

    public static void Boot()
    {
        SceneManager.Register("_init", MenuScenes.BuildInit);
        SceneManager.Register("_menu", MenuScenes.BuildMenu);
        GameScene.Register();
        SceneManager.LoadScene("_init");
        // Stops once the active menu's control reports IsShown, or after 3000 frames, which is 60
        // simulated seconds at 0.02 s each.
        for (int i = 0; i < 3000 && !(Menu.activeMenu != null && Menu.activeMenu.control.IsShown); i++)
            Runtime.Step(Frame);
    }

    public static void Run(float seconds)
    {
        // The frame count is seconds / Frame, rounded: 1 s gives 50 steps, 0.01 s gives
        // Math.Round(0.5) = 0 steps because .NET rounds halves to even. A quit request ends the
        // loop early.
        for (int i = (int)Math.Round(seconds / Frame); i > 0 && !Runtime.QuitRequested; i--)
            Runtime.Step(Frame);
    }

    // one command line -> the screen after it, or one error line
    public static string Execute(string line)
    {
        // The first space splits the command from its argument: "click menu/ok" gives cmd "click"
        // and arg "menu/ok"; with no space arg is "".
        line = line.Trim();
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp);
        string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        try
        {
            switch (cmd)
            {
                case "screen":
                    return Screen();
                case "quit":
                    // Returns an empty string, not a screen, since the runtime is expected to
                    // stop.
                    Application.Quit();
                    return "";
                case "wait":
                    // Seconds use the invariant culture, so "wait 2.5" runs 125 frames anywhere; a
                    // bad number throws and becomes an error line in the catch below.
                    Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return Screen();
                case "click":
                    BitControl c = Find(arg);
                    if (c == null) return "error: no control " + arg;
                    // After a successful click one simulated second runs so the screen reflects
                    // the click's effects.
                    if (!c.PerformClick()) return "error: " + arg + " can't be clicked now";
                    Run(1f);
                    return Screen();
                case "drag":
                    // Both paths may contain spaces, so each space is tried in turn as the split
                    // point, left to right. For "a b c" the splits are "a" + "b c", then "a b" +
                    // "c"; the first split where both halves resolve is used.
                    for (int i = arg.IndexOf(' '); i > 0; i = arg.IndexOf(' ', i + 1))
                    {
                        BitControl from = Find(arg.Substring(0, i)), to = Find(arg.Substring(i + 1));
                        if (from == null || to == null) continue;
                        if (!from.PerformDrag(to)) return "error: can't drag " + arg;
                        Run(1f);
                        return Screen();
                    }
                    return "error: no controls " + arg;
                case "key":
                    // "key Space 0.5" holds Space for 25 frames; without a duration the key is
                    // held for one frame. The key name is matched without regard to case.
                    string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    KeyCode key;
                    if (a.Length == 0 || !Enum.TryParse(a[0], true, out key)) return "error: no key " + arg;
                    float seconds = a.Length > 1 ? float.Parse(a[1], CultureInfo.InvariantCulture) : Frame;
                    Input.SetKey(key, true);
                    Run(seconds);
                    // The screen is captured while the key is still down; the key is then released
                    // and one more frame runs so the release is seen before the next command.
                    string held = Screen();
                    Input.SetKey(key, false);
                    Runtime.Step(Frame);
                    return held;
            }
        }
        catch (Exception e)
        {
            // Parse errors and exceptions from game code both come back as a single error line
            // instead of escaping.
            return "error: " + e.Message;
        }
        // Only reached for a command that matches no case, since every case returns.
        return "error: unknown command " + line;
    }

    // every shown control with its path: "> " marks one that takes click (or drag), then its text
    public static string Screen()
    {
        // One line per listed control: clickable ones start with "> ", others with two spaces,
        // then the path and ": text" when there is text.
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, BitControl> p in Shown())
        {
            BitControl c = p.Value;
            bool click = Clickable(c);
            // A clickable control shows its own text and that of its shown descendants joined by "
            // | "; any other control shows its text, or its image name in brackets when it has no
            // text but has an image.
            string text = click ? Texts(c) : c.Text != "" || c.Image == null ? c.Text : "[" + c.Image.name + "]";
            // Skips non-clickable controls with nothing to show, and those under a clickable
            // ancestor, whose text is already part of that ancestor's line.
            if (!click && (text == "" || InClickable(c))) continue;
            sb.Append(click ? "> " : "  ").Append(p.Key);
            if (text != "") sb.Append(": ").Append(text);
            // A clickable but disabled control is still listed, marked "(off)".
            if (click && !c.Enabled) sb.Append(" (off)");
            sb.Append('\n');
        }
        return sb.ToString();
    }

    // a full path, or the end of one that only one shown control has
    public static BitControl Find(string path)
    {
        // An exact path wins at once. Otherwise only a suffix after a "/" counts, and it must be
        // unique: "ok" finds "menu/Dialog/ok" when no other shown path ends in "/ok", and null
        // when two do.
        BitControl found = null;
        int count = 0;
        foreach (KeyValuePair<string, BitControl> p in Shown())
        {
            if (p.Key == path) return p.Value;
            if (p.Key.EndsWith("/" + path) && count++ == 0) found = p.Value;
        }
        return count == 1 ? found : null;
    }

    /// <summary>
    /// Roots are visible BitStages with no parent; each root's path starts with the stage's
    /// GameObject name, in the order BitStage.All gives.
    /// </summary>
    static List<KeyValuePair<string, BitControl>> Shown()
    {
        List<KeyValuePair<string, BitControl>> list = new List<KeyValuePair<string, BitControl>>();
        foreach (BitStage s in BitStage.All)
            if (s.Visible && s.Parent == null) Add(list, s, s.name);
        return list;
    }

    /// <summary>
    /// Pre-order: the control is added before its children, so parents always come before their
    /// descendants in the list.
    /// </summary>
    static void Add(List<KeyValuePair<string, BitControl>> list, BitControl c, string path)
    {
        list.Add(new KeyValuePair<string, BitControl>(path, c));
        List<BitControl> kids = new List<BitControl>();
        Kids(c.transform, kids);
        foreach (BitControl k in kids)
        {
            if (!k.Visible) continue;
            // The "#n" suffix is the 1-based place among all gathered siblings with that name,
            // hidden ones included, so numbers stay the same when a sibling hides. Two siblings
            // named "row" become "row#1" and "row#2"; a unique name gets no suffix.
            int same = 0, n = 0;
            foreach (BitControl o in kids)
            {
                if (o.name != k.name) continue;
                same++;
                if (o == k) n = same;
            }
            Add(list, k, path + "/" + k.name + (same > 1 ? "#" + n : ""));
        }
    }

    /// <summary>
    /// Inactive objects and their subtrees are skipped; a transform without a BitControl is looked
    /// through, so the nearest controls below it become this control's kids.
    /// </summary>
    static void Kids(Transform t, List<BitControl> kids)
    {
        foreach (Transform ch in t)
        {
            if (!ch.gameObject.activeInHierarchy) continue;
            BitControl c = ch.GetComponent<BitControl>();
            if (c != null) kids.Add(c);
            else Kids(ch, kids);
        }
    }

    static bool Clickable(BitControl c)
    {
        return _click.GetValue(c) != null || _down.GetValue(c) != null;
    }

    /// <summary>
    /// True when any ancestor along the Parent chain is clickable.
    /// </summary>
    static bool InClickable(BitControl c)
    {
        for (BitControl p = c.Parent; p != null; p = p.Parent)
            if (Clickable(p)) return true;
        return false;
    }

    /// <summary>
    /// Collects the control's own text first, then the text of every shown control that
    /// FindAllControls gathers, skipping empty text.
    /// </summary>
    static string Texts(BitControl c)
    {
        List<string> texts = new List<string>();
        if (c.Text != "") texts.Add(c.Text);
        List<BitControl> all = new List<BitControl>();
        c.FindAllControls(all);
        foreach (BitControl k in all)
            if (k.Text != "" && k.IsShown) texts.Add(k.Text);
        return string.Join(" | ", texts);
    }
}
