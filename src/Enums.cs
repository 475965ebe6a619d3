/*
 * Declares the shared vocabulary of the program: enumerations for animation clips, match and game
 * states, duties, controls, tactics, grids and menus, plus delegate signatures used as event and
 * callback types. It also declares a small stats struct, two static holders for camera and stage
 * references, and two classes of string constants. None of it has behaviour, so every rule here
 * comes from the language: enum members without explicit values number from 0 in declaration
 * order, and a default-initialised field holds the member worth 0.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public enum AnimMode
{
    once, onceWait, loop
}

/// <summary>
/// Members are implicitly numbered from 0 (none) upward in order, so inserting, removing or
/// reordering an entry changes the numeric value of every later member, including all the k_ and
/// d2_ groups.
/// </summary>
public enum Anim
{
    none,
    sendeleme,
    dusme,
    dusme_har,
    kalkma,
    kayma,
    ziplama,
    adimla,
    adimla_geri,
    adimla_sag_yan,
    adimla_sol_yan,
    yurume,
    yurume_sag_bak,
    yurume_sol_bak,
    yurume_geri,
    yurume_sag_yan,
    yurume_sol_yan,
    yurume_eyik,
    yurume_geri_eyik,
    yurume_sag_yan_eyik,
    yurume_sol_yan_eyik,
    kosu,
    kosu_eyik,
    kosu_sevinc,
    kosu_uzuntu,
    eylem_ileri,
    eylem_sag,
    eylem_sol,
    top_calma,
    tanc_durus,
    topla_don_sag,
    topla_don_sol,
    topa_yon_ver_sag,
    topa_yon_ver_sol,
    top_sur_geri,
    top_sur_yavas,
    top_sur,
    top_sur_hizli,
    top_sur_sag_yan,
    top_sur_sol_yan,
    top_kont_kafa_har,
    top_kont_gogus,
    top_kont_gogus_har,
    top_kont_ayak_hav,
    top_kont_ayak_hav_har,
    top_kont_ayak_yer,
    top_kont_ayak_yer_har,
    top_kont_indirme,
    pas_kont_gogus,
    pas_kont_ayak_hav,
    top_kont_ayak_yer_sag_1,
    top_kont_ayak_yer_sag_2,
    top_kont_ayak_yer_sol_1,
    top_kont_ayak_yer_sol_2,
    kafa_vurus,
    tanc_kullan,
    sut_sag_ayak,
    sut_sag_ayak_har,
    sut_sag_ayak_dengesiz_1,
    sut_sag_ayak_dengesiz_2,
    sut_sol_ayak,
    sut_sol_ayak_har,
    sut_sol_ayak_dengesiz_1,
    sut_sol_ayak_dengesiz_2,
    vole_sag_ayak,
    pas_ayak_ucu,
    pas_ayak_ici,
    pas_ayak_ici_har,
    isinma_1,
    isinma_2,
    isinma_3,
    poz_dik_1,
    poz_dik_2,
    poz_eyik,
    poz_bekleyis,
    poz_baraj_1,
    poz_baraj_2,
    har_yer_topu,
    har_hava_topu,
    uzuntu_1,
    uzuntu_2,
    uzuntu_3,
    uzuntu_k,
    uzuntu_yerde,

    //kaleci anim
    k_kalkma,
    k_degaj,
    k_top_at_el_hav,
    k_top_at_el_yer,
    k_ziplama_sag_2_1,
    k_ziplama_sag_2_2,
    k_ziplama_sag_2_3,
    k_ziplama_sag_3_1,
    k_ziplama_sag_3_2,
    k_ziplama_sag_3_3,
    k_ziplama_sol_2_1,
    k_ziplama_sol_2_2,
    k_ziplama_sol_2_3,
    k_ziplama_sol_3_1,
    k_ziplama_sol_3_2,
    k_ziplama_sol_3_3,
    k_top_kap_yer,
    k_top_al_1,
    k_top_al_2,
    k_top_al_3,
    k_top_al_4,
    k_top_al_5,
    k_top_yumruk_hav,
    k_top_cel_hav_1,
    k_top_cel_hav_2,
    k_top_cel_sag_yer,
    k_top_cel_sol_yer,
    k_top_cel_sag_hav,
    k_top_cel_sol_hav,
    k_kalkma_sag_yan,
    k_kalkma_sol_yan,


    //2d
    d2_k_ziplama_sag_1,
    d2_k_ziplama_sag_2,
    d2_k_ziplama_sag_3,
    d2_k_ziplama_sol_1,
    d2_k_ziplama_sol_2,
    d2_k_ziplama_sol_3,
    d2_k_kalkma_sag_yan,
    d2_k_kalkma_sol_yan,
    d2_k_top_al_1,
    d2_k_top_al_2,
    d2_k_top_kap_yer,
    d2_k_top_cel_hav,
    d2_k_top_cel_sag_yer,
    d2_k_top_cel_sol_yer,
    d2_k_degaj,
    d2_k_top_at_el,

    d2_poz_dik_1,
    d2_poz_dik_2,
    d2_poz_eyik,
    d2_poz_baraj_1,
    d2_poz_baraj_2,
    d2_sevinc,
    d2_uzuntu_1,
    d2_uzuntu_2,

    d2_ziplama,
    d2_kayma,
    d2_sendeleme,
    d2_dusme,
    d2_dusme_har,
    d2_yurume,
    d2_yurume_eyik,
    d2_yurume_sag_yan,
    d2_yurume_sag_yan_eyik,
    d2_yurume_sol_yan,
    d2_yurume_sol_yan_eyik,
    d2_top_calma,
    d2_topla_don_sag,
    d2_topla_don_sol,
    d2_topa_yon_ver_sag,
    d2_topa_yon_ver_sol,
    d2_top_sur_geri,
    d2_top_sur,
    d2_top_sur_hizli,
    d2_top_sur_sag_yan,
    d2_top_sur_sol_yan,
    d2_top_kont_yer,
    d2_top_kont_hav,
    d2_top_kont_yer_har,
    d2_top_kont_hav_har,
    d2_sut_ayak_ucu,
    d2_sut_dengesiz,
    d2_sut_sag_ayak,
    d2_sut_sol_ayak,
    d2_sut_ayak_hav,
    d2_kafa_vurus,
    d2_top_kont_sut_ayak_hav,
    d2_tanc_kullan,
    d2_tanc_durus,
}

public enum ControlType
{
    user, automatic
}

public enum GameMode
{
    none,
    friendly,
    league,
    tournament,
    multiPlayer
}

public enum SortType
{
    asc,
    desc
}

/// <summary>
/// Values run in order from none = 0 through playoff1 = 1 up to allDone = 8, so relational
/// comparisons between members follow this listed order.
/// </summary>
public enum Phase
{
    none,
    playoff1,
    playoff2,
    groups,
    roundOf16,
    quarterFinals,
    semiFinals,
    final,
    allDone
}

public enum EngineMode
{
    d2, d3
}

public enum GameLevel
{
    easy, hard
}

/// <summary>
/// Implicit values: None = 0, Continue = 1 ... Penalty = 12, GoalPosition = 13, CornerPosition =
/// 14, FreekickPosition = 15; the line grouping has no effect on numbering.
/// </summary>
public enum GameState
{
    None,
    Continue, HalfTime, FullTime, ExtraTime,
    Centre, Out, Corner, Tanc, Goal, Offside, Freekick, Penalty,

    GoalPosition,
    CornerPosition,
    FreekickPosition
}

public enum SysDutys
{
    none, useCentre, useTanc, useOut, useCorner, useFreekick, usePenalty, makeBaraj
}

public enum Dutys
{
    none, positioning,
    makePress, makePress2, makeTargetPress, goBall, goPass, goPoint,
    gkJumping, gkJumping2
}

public enum BallAction
{
    none, dribbling, hiding, handHold
}

public enum BallControlType
{
    none,
    shot,
    handShot,
    control,
    controlAndMove,
    controlAndShot,
    jumpAndControl
}

/// <summary>
/// Callback signature that reports both the kind of ball contact and the clip chosen for it.
/// </summary>
public delegate void BallControlEvent(BallControlType control, Anim anim);

public delegate TransformKeyFrame CreateKeyEvent();
public delegate void PlayKeyEvent(TransformKeyFrame key);
public delegate void RecorderEvent();
/// <summary>
/// Carries Unity's WWW request object to the handler, which reads the response from it.
/// </summary>
public delegate void HttpEvent(WWW www);
public delegate void NotifyEvent();
public delegate void GameStateEvent(GameState state);

public enum ShotType
{
    none, randomShot, goalShot,
    sprintShot,
    normalPass, throughPass,
    wallPass, targetPass, shotPass
}

public enum PassType
{
    normal, normalLong,
    through, throughLong
}

public enum PointState
{
    dribble,
    defence,
    offence
}

/// <summary>
/// B is member 0, so an uninitialised Foots field reads as B.
/// </summary>
public enum Foots
{
    B, L, R
}

public enum MoveState
{
    stop, moving
}

public enum PositionType
{
    goal, shot
}

public enum Selection
{
    none, penaltyUser, freekickUser
}

public enum JKey
{
    none,
    shot,
    pass,
    through,
    sprint,
    press,
    select,
    dash
}

public delegate void GameFrameEvent();
public delegate void JQEvent(BitControl sender);

public enum CardState
{
    none,
    warning,
    yellow,
    yellowToRed,
    red
}

public enum WingSide
{
    middle, middleLeft, middleRight, leftOut, leftIn, rightOut, rightIn
}

public enum DisabilityState
{
    none, mild, normal, heavy
}

public enum NetworkMode
{
    none,
    server,
    client
}

public delegate void TCPSocketEvent(IOHandler handler);
/// <summary>
/// Error variant of TCPSocketEvent that also hands over the exception raised for that handler.
/// </summary>
public delegate void TCPSocketErrorEvent(IOHandler handler, System.Exception e);
public delegate void TCPClientEvent();
public delegate void TCPClientErrorEvent(System.Exception e);

public enum CameraView
{
    near, wide, top
}

public enum AdsZone
{
    none, video, rewardedVideo
}

public enum Attacks
{
    none, counterAttack, wingAttack
}

/// <summary>
/// Both fields are shared mutable statics that stay null until some code assigns them, so readers
/// must not assume they are set.
/// </summary>
public static class Cam
{
    public static Camera menu;
    public static Camera game;
}

/// <summary>
/// nn_None is 0 and is therefore the value of any unassigned Countrys field.
/// </summary>
public enum Countrys
{
    nn_None,
    ar_Arjantin,
    at_Avusturya,
    ba_BosnaHersek,
    be_Belcika,
    br_Brezilya,
    ci_FildisiSahili,
    cm_Kamerun,
    co_Kolombiya,
    cz_CekCumhuriyeti,
    de_Almanya,
    dk_Danimarka,
    gb_Britanya,
    es_Ispanya,
    fr_Fransa,
    gh_Gana,
    gr_Yunanistan,
    hr_Hirvatistan,
    it_Italya,
    ma_Fas,
    ng_Nijerya,
    nl_Hollanda,
    pl_Polonya,
    pt_Portekiz,
    ro_Romanya,
    ru_Rusya,
    rs_Sirbistan,
    se_Isvec,
    sk_Slovakya,
    sn_Senegal,
    tr_Turkiye,
    ua_Ukrayna,
    uy_Uruguay,
    bg_Bulgaristan,
    az_Azerbaycan,
    ch_Isvicre,
    hu_Macaristan,
    ie_Irlanda,
    is_Izlanda
}

public enum CrowdDirection
{
    x, z
}

public delegate void DataBindingEventHandler(object sender);

/// <summary>
/// Here a = 0, whereas Group below has none at 0 and A = 1, so casting a value between the two
/// enums shifts the letter by one.
/// </summary>
public enum EUGroup
{
    a, b, c, d, e, f, g, h
}

public enum EULevel
{
    m1, m2, m3, roundOf16, quarterFinals, semiFinals, final
}

/// <summary>
/// Order differs from Zone: here all = 1 and africa = 6, while in Zone all = 5 and africa = 4, so
/// the two cannot be cast into each other by number.
/// </summary>
public enum EURegion
{
    none, all, world, europa, america, asia, africa
}

/// <summary>
/// A value type: reading one from an array element, list or property yields a copy, so changing
/// that copy's fields does not update the stored value.
/// </summary>
public struct EUStats
{
    public int num;
    public int o;
    public int g;
    public int m;
    public int b;
    public int a;
    public int y;
    public int av;
    public int p;
}

public delegate void EventTrigger(EventInfo e);

/// <summary>
/// x_4_5_1 is member 0 and is the default for an unassigned Formation.
/// </summary>
public enum Formation
{
    x_4_5_1, x_4_4_2, x_4_3_3, x_3_5_2, x_3_4_3
}

public enum GD
{
    none,
    front, frontR, frontL,
    back, backL, backR,
    left, right,
    centre
}

public enum GraphicLevel
{
    low, high
}

public enum GridAnim
{
    none, startTop, startCenter, startBottom, startRandomTop, startRandom, startTopRight, startRight, fade, randomFade
}

public enum GridAnimSpeed
{
    slow, normal, fast, fastest
}

/// <summary>
/// none takes 0, which puts A at 1 and H at 8.
/// </summary>
public enum Group
{
    none, A, B, C, D, E, F, G, H
}

public enum HairColor
{
    black, light, white, Brown, yellow
}

public delegate void IconHandlerEvent(EventIconHandler handler);

public enum MainPos
{
    G, D, M, F
}

public enum MatchFindType
{
    all, played, unplayed
}

/// <summary>
/// The explicit values behave like bits: HasSymbolAndMatch = 3 equals HasSymbol (1) | HasMatch (2).
/// There is no member for 0, which is still the default value of a field of this type.
/// </summary>
internal enum MatchState
{
    HasSymbol = 1,
    HasMatch = 2,
    HasSymbolAndMatch = 3
}

public enum MsgBoxBtn
{
    ok, continueCancel, yesNo
}

public delegate void MsgBoxEvent(bool response);

/// <summary>
/// nextOnly is an alias of next, so both share the value 3 and compare equal; a switch cannot have
/// separate cases for them, and which name Enum.ToString returns for 3 is not specified.
/// </summary>
public enum NavButton
{
    none, backNext, back, next, nextOnly = next
}

public delegate void NewRowAddedEventHandler(object sender, GridRow row);
public delegate void OnHandlerSelect(TacticsEditorHandler handler);

/// <summary>
/// String codes kept as compile-time constants; code that compares against them needs exact case
/// and spelling.
/// </summary>
public static class Org
{
    public const string worldCup = "RU18";
    public const string europaCup = "EU16";
    public const string americaCup = "CA16";
    public const string CL = "CL";
    public const string EL = "EL";
    public const string spanishL = "SL";
    public const string englandL = "EPL";
    public const string italyL = "ISA";
    public const string germanyL = "GL";
    public const string frenchL = "FL1";
    public const string turkishL = "TSL";
    public const string brazilL = "BRL";
    public const string mixedL = "MXL";
}

/// <summary>
/// Bare relative page names with no host or path.
/// </summary>
public static class Page
{
    public const string data = "wsdata.ashx";
    public const string app = "wsapp.ashx";
}

public enum PassDir
{
    all, centre, wings
}

public enum PtsUp
{
    none, down, fix, up
}

public delegate void RowClickEventHandler(GridRow row);
public delegate int RowCompareEvent(string key, GridRow rowA, GridRow rowB);
public delegate void RowIndexChangedEventHandler(object sender, GridRow row);

public enum SkinColor
{
    white, dark, black
}

/// <summary>
/// Like Cam, these are shared static references that remain null until assigned.
/// </summary>
public static class Stage
{
    public static BitStage menu;
    public static BitStage tactics;
    public static BitStage game;
    public static BitStage settings;
    public static BitStage replay;
}

/// <summary>
/// None = 0 comes first, which puts GK at 1 and FR at 12.
/// </summary>
public enum TacticPos
{
    None, GK, DC, DL, DR, DMC, MC, ML, MR, AMC, FC, FL, FR
}

public enum TeamType
{
    none, club, national, all
}

public enum UniformColor
{
    none, black, white, red, green, blue, yellow
}

public enum Weather
{
    clear, rain, snow
}

public enum Wings
{
    middle, left, right
}

/// <summary>
/// all is last here (5), unlike EURegion, where it comes second.
/// </summary>
public enum Zone
{
    none, europa, america, asia, africa, all
}
