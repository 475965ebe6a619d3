using UnityEngine;

[System.Serializable]
public class DataOrg
{
    public int id;
    public string ad;
    public string kod;
    public int num;         // 1: a domestic league; a cup: its own number (team pots are keyed by it)
    public int takim_say;
    public TeamType takim_tur;
    public string ulke;     // a league: the country of its clubs
    public Texture flag;
    public Texture icon;
    public Texture logo;
}
