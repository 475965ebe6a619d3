using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DataTeam
{
    public int id;
    public string ad;
    public string kisa_ad;
    public string ulke;
    public TeamType tur;
    public int guc;
    public int bolge;       // Zone: 1 europa, 2 america
    public int torba;       // pot in the current organisation (0: none, play-offs only)
    public int forma1_renk; // 0xRRGGBB
    public int forma2_renk;
    public int activeUniform = (int)UniformType.forma1;
    public Dictionary<int, int> pots = new Dictionary<int, int>(); // org num -> pot

    public Texture logo;
    public Texture uniform1Texture;
    public Texture uniform2Texture;
    public Color uniform1Color = Color.clear;
    public Color uniform2Color = Color.clear;

    // the team enters an organisation: its pot there, its home kit
    public void DefineOrg(int orgNum)
    {
        pots.TryGetValue(orgNum, out torba);
        activeUniform = (int)UniformType.forma1;
    }

    public static Color MakeColor(int forma_renk)
    {
        return Trans.MakeColor(forma_renk);
    }
}
