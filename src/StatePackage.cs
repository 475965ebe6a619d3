/*
 * Turns the match state, period, minute, clock time, both scores and the replay flag into a fixed
 * binary record. The enum is carried as its int value, and LoadData reads the same seven fields in
 * the order GetData writes them.
 */
using System.IO;

// Oyunun durumu (hakem, saat, skor), sunucudan istemciye
public class StatePackage
{
    public GameState state;
    public int period;
    public int minute;
    public float time;
    public int score1;
    public int score2;
    public bool isReplay;

    public byte[] GetData()
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        w.Write((int)state); w.Write(period); w.Write(minute); w.Write(time);
        w.Write(score1); w.Write(score2); w.Write(isReplay);
        return m.ToArray();
    }

    public void LoadData(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data));
        state = (GameState)r.ReadInt32(); period = r.ReadInt32(); minute = r.ReadInt32(); time = r.ReadSingle();
        score1 = r.ReadInt32(); score2 = r.ReadInt32(); isReplay = r.ReadBoolean();
    }
}
