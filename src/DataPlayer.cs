/// <summary>
/// A serializable player record made of plain int, string and enum fields.
/// </summary>
[System.Serializable]
public class DataPlayer
{
    public int id;
    public int takim_id;
    public string ad;
    public int ten;
    public int sac;
    public int kafa;
    public string ulke;
    public MainPos mevki;
    public TacticPos pozisyon;
    public int num;
    public int teknik;
    public int hiz;
}
