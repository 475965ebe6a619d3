/*
 * Holds one player's record in five nested groups: personal, physical, technical, mental and
 * season figures. Each group is created with the PlayerData, so callers can fill fields without
 * null checks. The personal group also turns its stored skin and hair codes into display colours
 * and takes a surname from the full name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    public PerData per = new PerData();
    public PhysData phys = new PhysData();
    public TechData tech = new TechData();
    public MentalData mental = new MentalData();
    public StatsData stats = new StatsData();

    public class PerData
    {
        public int id;
        public int team_id;
        /// <summary>
        /// Starts as an empty string, so surname and shortName can be read before a name is
        /// assigned.
        /// </summary>
        public string name = "";
        public int state;
        public int birth;
        public int age;
        public int contract;
        public string country;
        public Foots foot;
        public int kilo;
        public int length;
        public MainPos mainPos;
        public int number;
        public int payment;
        public int price;
        public List<TacticPos> playPos = new List<TacticPos>();
        public int skin;    // SkinColor
        public int hair;    // HairColor
        public int head;
        public int quality;
        public int qualityTech;
        public int qualitySpeed;
        public Texture photo;

        public string surname
        {
            // The surname is the text after the last space, so "Ali Can Demir" gives "Demir". A
            // name with no space, such as "Pele", is returned whole.
            get { int i = name.LastIndexOf(' '); return i < 0 ? name : name.Substring(i + 1); }
        }

        public string shortName
        {
            get { return surname; }
        }

        /// <summary>
        /// Any skin code other than dark or black, including out-of-range ints, falls back to the
        /// light tone 240, 200, 170.
        /// </summary>
        public Color GetSkinColor()
        {
            switch ((SkinColor)skin)
            {
                case SkinColor.dark: return Trans.MakeColor(190, 140, 100);
                case SkinColor.black: return Trans.MakeColor(100, 65, 40);
                default: return Trans.MakeColor(240, 200, 170);
            }
        }

        /// <summary>
        /// Hair codes not listed here, including out-of-range values, give the near-black default
        /// 20, 20, 20.
        /// </summary>
        public Color GetHairColor()
        {
            switch ((HairColor)hair)
            {
                case HairColor.light: return Trans.MakeColor(150, 100, 50);
                case HairColor.white: return Trans.MakeColor(230, 230, 230);
                case HairColor.Brown: return Trans.MakeColor(90, 55, 30);
                case HairColor.yellow: return Trans.MakeColor(235, 200, 90);
                default: return Trans.MakeColor(20, 20, 20);
            }
        }
    }

    public class PhysData
    {
        public int acceleration, agility, balance, condition, fitness, jumping, speed, stamina;
    }

    public class TechData
    {
        public int ballControl, ballSteal, dribbling, finishing, freekick, gkRate, pass, penalty, shot, tricking;
    }

    public class MentalData
    {
        public int aggressive, feel, morale;
    }

    public class StatsData
    {
        public int matchCount, goal, assist, cardState, disabilityState;
    }
}
