/*
 * Binds the team tactics panel to a DataTactics record. Start copies User.tactics into eight
 * sliders and six toggles, and ApplyTactics writes the current control values back into a given
 * record. Each slider handler turns its truncated integer value into a text label, and every value
 * handler sets isDataChanged. The two buttons put the panel into a player-picking mode stored in
 * selection. A click on the panel, a click on either button or a reload ends that mode and
 * relabels the buttons with the chosen players' names.
 */
using System;
using UnityEngine;
using Bitverse.Unity.Gui;

public class TeamTacticsEditor : MonoBehaviour
{
    public static TeamTacticsEditor current;
    BitHorizontalSlider mentality;
    BitHorizontalSlider defenceLine;
    BitHorizontalSlider converge;
    BitHorizontalSlider passDirection;
    BitHorizontalSlider passDistance;
    BitHorizontalSlider tempo;
    BitHorizontalSlider press;
    BitHorizontalSlider freekickDistance;
    
    BitToggle useCounterAttack;
    BitToggle useForwardPassing;
    BitToggle useLongTanc;
    BitToggle useShortCorner;
    BitToggle useLongGoalShot;
    BitToggle useOffsideTactic;
    BitToggle useMouseControl;

    BitButton btn_penaltici;
    BitButton btn_frikikci;

    [HideInInspector]
    public BitGroup panel;
    [HideInInspector]
    public Selection selection;
    [HideInInspector]
    public Player penaltyUser;
    [HideInInspector]
    public Player freekickUser;
    [HideInInspector]
    public Boolean isDataChanged;

    void Awake()
    {
        // Each new instance overwrites the static current, so only the panel that woke last can be
        // reached through it.
        current = this;
        panel = GetComponent<BitGroup>();
        selection = Selection.none;
        // A click anywhere on the panel cancels a pending player pick through FinishingSelPlayers.
        panel.MouseClick += Mouse_Click;

        mentality = panel.GetControlInChildren<BitHorizontalSlider>("mentality slider");
        defenceLine = panel.GetControlInChildren<BitHorizontalSlider>("defenceLine slider");
        converge = panel.GetControlInChildren<BitHorizontalSlider>("converge slider");
        passDirection = panel.GetControlInChildren<BitHorizontalSlider>("passDirection slider");
        passDistance = panel.GetControlInChildren<BitHorizontalSlider>("passDistance slider");
        tempo = panel.GetControlInChildren<BitHorizontalSlider>("tempo slider");
        press = panel.GetControlInChildren<BitHorizontalSlider>("press slider");
        freekickDistance = panel.GetControlInChildren<BitHorizontalSlider>("freekickDistance slider");
        
        useCounterAttack = panel.GetControlInChildren<BitToggle>("useCounterAttack");
        useForwardPassing = panel.GetControlInChildren<BitToggle>("useForwardPassing");
        useLongTanc = panel.GetControlInChildren<BitToggle>("useLongTanc");
        useShortCorner = panel.GetControlInChildren<BitToggle>("useShortCorner");
        useLongGoalShot = panel.GetControlInChildren<BitToggle>("useLongGoalShot");
        useOffsideTactic = panel.GetControlInChildren<BitToggle>("useOffsideTactic");
        useMouseControl = panel.GetControlInChildren<BitToggle>("useMouseControl");

        // Toggles have no label, so they share one handler that only marks the data as changed.
        useCounterAttack.ValueChanged += _ValueChanged;
        useForwardPassing.ValueChanged += _ValueChanged;
        useLongTanc.ValueChanged += _ValueChanged;
        useShortCorner.ValueChanged += _ValueChanged;
        useLongGoalShot.ValueChanged += _ValueChanged;
        useOffsideTactic.ValueChanged += _ValueChanged;
        useMouseControl.ValueChanged += _ValueChanged;

        mentality.ValueChanged += mentality_ValueChanged;
        defenceLine.ValueChanged += defenceLine_ValueChanged;
        converge.ValueChanged += converge_ValueChanged;
        passDirection.ValueChanged += passDirection_ValueChanged;
        passDistance.ValueChanged += passDistance_ValueChanged;
        tempo.ValueChanged += tempo_ValueChanged;
        press.ValueChanged += press_ValueChanged;
        freekickDistance.ValueChanged += freekickDistance_ValueChanged;

        // The button texts are first set when FinishingSelPlayers runs, which Start triggers
        // through LoadTactics.
        btn_penaltici = Gui.GetButton(panel, "btn_penaltici", btn_penaltici_MouseClick);
        btn_frikikci = Gui.GetButton(panel, "btn_frikikci", btn_frikikci_MouseClick);
    }

    void _ValueChanged(object sender, ValueChangedEventArgs e)
    {
        isDataChanged = true;
    }

    void Start()
    {
        // Start runs after Awake has found every control, so LoadTactics can write to all of them.
        LoadTactics(User.tactics);
    }

    void Mouse_Click(object sender, MouseEventArgs e)
    {
        FinishingSelPlayers();
    }

    void mentality_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        String lbl = String.Empty;
        // The float is truncated toward zero, so -2.7 becomes -2 and falls in the -2 band. A value
        // outside -5..5 leaves the label empty.
        switch ((int)mentality.Value)
        {
            case -5: case -4: case -3: lbl = "Savunma"; break;
            case -2: case -1: lbl = "Kontrollu Savunma"; break;
            case 0: lbl = "Dengeli"; break;
            case 1: case 2: lbl = "Kontrollu Hucum"; break;
            case 3: case 4: case 5: lbl = "Hucum"; break;
        }
        panel.GetControlInChildren<BitLabel>("mentality label").Text = lbl;
        isDataChanged = true;
    }

    void defenceLine_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        String lbl = String.Empty;
        // This uses the same -5..5 scale as mentality but in bands of two, three, one, three and
        // two steps.
        switch ((int)defenceLine.Value)
        {
            case -5: case -4: lbl = "Geride"; break;
            case -3: case -2: case -1: lbl = "Az Geride"; break;
            case 0: lbl = "Normal"; break;
            case 1: case 2: case 3: lbl = "Az Onde"; break;
            case 4: case 5: lbl = "Onde"; break;
        }
        panel.GetControlInChildren<BitLabel>("defenceLine label").Text = lbl;
        isDataChanged = true;
    }

    void converge_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        String lbl = String.Empty;
        switch ((int)converge.Value)
        {
            case -5: case -4: lbl = "Dar Alan"; break;
            case -3: case -2: case -1: lbl = "Yakinlas"; break;
            case 0: lbl = "Normal"; break;
            case 1: case 2: case 3: lbl = "Uzaklas"; break;
            case 4: case 5: lbl = "Genis Alan"; break;
        }
        panel.GetControlInChildren<BitLabel>("converge label").Text = lbl;
        isDataChanged = true;
    }

    void passDirection_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        String lbl = String.Empty;
        // The pass direction, pass distance, tempo and converge handlers all use this same
        // 2-3-1-3-2 banding.
        switch ((int)passDirection.Value)
        {
            case -5: case -4: lbl = "Merkeze"; break;
            case -3: case -2: case -1: lbl = "Genelde Merkeze"; break;
            case 0: lbl = "Her Yone"; break;
            case 1: case 2: case 3: lbl = "Genelde Kanatlara"; break;
            case 4: case 5: lbl = "Kanatlara"; break;
        }
        panel.GetControlInChildren<BitLabel>("passDirection label").Text = lbl;
        isDataChanged = true;
    }

    void passDistance_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        String lbl = String.Empty;
        switch ((int)passDistance.Value)
        {
            case -5: case -4: lbl = "Kisa"; break;
            case -3: case -2: case -1: lbl = "Genelde Kisa"; break;
            case 0: lbl = "Karisik"; break;
            case 1: case 2: case 3: lbl = "Genelde Uzun"; break;
            case 4: case 5: lbl = "Uzun"; break;
        }
        panel.GetControlInChildren<BitLabel>("passDistance label").Text = lbl;
        isDataChanged = true;
    }

    void tempo_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        String lbl = String.Empty;
        switch ((int)tempo.Value)
        {
            case -5: case -4: lbl = "Yavas"; break;
            case -3: case -2: case -1: lbl = "Dusuk"; break;
            case 0: lbl = "Normal"; break;
            case 1: case 2: case 3: lbl = "Hareketli"; break;
            case 4: case 5: lbl = "Yuksek"; break;
        }
        panel.GetControlInChildren<BitLabel>("tempo label").Text = lbl;
        isDataChanged = true;
    }

    void press_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        String lbl = String.Empty;
        // Press has a shorter scale: -2 through 0 share one label and only 1 and 2 get their own.
        // Any other value leaves the label empty.
        switch ((int)press.Value)
        {
            case -2: case -1: case 0: lbl = "Dengeli"; break;
            case 1: lbl = "ikili Alan Daraltma"; break;
            case 2: lbl = "Coklu Alan Daraltma"; break;
        }
        panel.GetControlInChildren<BitLabel>("press label").Text = lbl;
        isDataChanged = true;
    }

    void freekickDistance_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        String lbl = "Hicbir Zaman";
        // A value of -1 or below shows a fixed label. Otherwise the integer part maps to 20 metres
        // plus 5 per step, so 2 gives 30 and 4 gives 40. A value between -1 and 0 truncates to 0
        // and shows 20.
        if (freekickDistance.Value > -1)
        {
            lbl = (20 + ((int)freekickDistance.Value * 5)).ToString() + " Met. Altindaysa";
        }
        panel.GetControlInChildren<BitLabel>("freekickDistance label").Text = lbl;
        isDataChanged = true;
    }

    void btn_penaltici_MouseClick(object sender, MouseEventArgs e)
    {
        // Ending any pick first resets both buttons, so only one button is yellow and selection
        // holds one mode at a time.
        FinishingSelPlayers();
        selection = Selection.penaltyUser;
        btn_penaltici.Text = "oyuncuyu sec";
        btn_penaltici.SetColor(Color.yellow);
    }

    void btn_frikikci_MouseClick(object sender, MouseEventArgs e)
    {
        FinishingSelPlayers();
        selection = Selection.freekickUser;
        btn_frikikci.Text = "oyuncuyu sec";
        btn_frikikci.SetColor(Color.yellow);
    }

    public void FinishingSelPlayers()
    {
        // This clears the pick mode, turns both buttons white and shows each chosen player's name,
        // or "?" when that slot is null.
        selection = Selection.none;
        btn_penaltici.SetColor(Color.white);
        btn_frikikci.SetColor(Color.white);
        if (penaltyUser != null) btn_penaltici.Text = penaltyUser.data.per.name; else btn_penaltici.Text = "?";
        if (freekickUser != null) btn_frikikci.Text = freekickUser.data.per.name; else btn_frikikci.Text = "?";
    }

    public void LoadTactics(DataTactics tactics)
    {
        // The slider values come straight from the record. The slider labels are set by the
        // ValueChanged handlers, not by this method.
        mentality.Value = tactics.mentality;
        defenceLine.Value = tactics.defenceLine;
        converge.Value = tactics.converge;
        passDirection.Value = tactics.passDirection;
        passDistance.Value = tactics.passDistance;
        tempo.Value = tactics.tempo;
        press.Value = tactics.press;
        freekickDistance.Value = tactics.freekickDistance;

        useCounterAttack.Value = tactics.useCounterAttack;
        useForwardPassing.Value = tactics.useForwardPassing;
        useLongTanc.Value = tactics.useLongTanc;
        useShortCorner.Value = tactics.useShortCorner;
        useLongGoalShot.Value = tactics.useLongGoalShot;
        useOffsideTactic.Value = tactics.useOffsideTactic;

        // The player references are taken as they are. FinishingSelPlayers then refreshes the
        // button texts and cancels any pick in progress.
        penaltyUser = tactics.penaltyUser;
        freekickUser = tactics.freekickUser;

        FinishingSelPlayers();
    }

    public void ApplyTactics(DataTactics tactics)
    {
        // Slider values are truncated to int, which matches the label bands. Neither this method
        // nor LoadTactics clears isDataChanged.
        tactics.mentality = (int)mentality.Value;
        tactics.defenceLine = (int)defenceLine.Value;
        tactics.converge = (int)converge.Value;
        tactics.passDirection = (int)passDirection.Value;
        tactics.passDistance = (int)passDistance.Value;
        tactics.tempo = (int)tempo.Value;
        tactics.press = (int)press.Value;
        tactics.freekickDistance = (int)freekickDistance.Value;

        tactics.useCounterAttack = useCounterAttack.Value;
        tactics.useForwardPassing = useForwardPassing.Value;
        tactics.useLongTanc = useLongTanc.Value;
        tactics.useShortCorner = useShortCorner.Value;
        tactics.useLongGoalShot = useLongGoalShot.Value;
        tactics.useOffsideTactic = useOffsideTactic.Value;

        // The same Player references are handed to the record.
        tactics.penaltyUser = penaltyUser;
        tactics.freekickUser = freekickUser;
    }
}
