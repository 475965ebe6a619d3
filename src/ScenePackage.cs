/*
 * Packs a whole scene frame into one byte array and unpacks it. The frame holds the ball-owner
 * fields, the state, camera and ball packages, and every player package. Put writes each nested
 * package with an int length prefix and Take reads it back, so LoadData must read fields in
 * exactly the order GetData writes them.
 */
using System.Collections.Generic;
using System.IO;

// Sunucunun bir karedeki sahnesi: durum, kamera, top ve oyuncular
public class ScenePackage
{
    public int ballOwner;
    public int pressPlayer;
    public bool isDribbling;
    public ShotType shotType;
    public StatePackage state = new StatePackage();
    public CameraPackage camera = new CameraPackage();
    public BallPackage ball = new BallPackage();
    public List<PlayerPackage> players = new List<PlayerPackage>();

    public byte[] GetData()
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        w.Write(ballOwner); w.Write(pressPlayer); w.Write(isDribbling); w.Write((int)shotType);
        Put(w, state.GetData()); Put(w, camera.GetData()); Put(w, ball.GetData());
        // The player count goes before the player blocks, so LoadData knows how many blocks to
        // read.
        w.Write(players.Count);
        foreach (var p in players) Put(w, p.GetData());
        return m.ToArray();
    }

    public void LoadData(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data));
        ballOwner = r.ReadInt32(); pressPlayer = r.ReadInt32(); isDribbling = r.ReadBoolean(); shotType = (ShotType)r.ReadInt32();
        state.LoadData(Take(r)); camera.LoadData(Take(r)); ball.LoadData(Take(r));
        // Players are rebuilt from scratch on each load, so the list holds exactly as many entries
        // as the received count.
        players.Clear();
        for (int i = r.ReadInt32(); i > 0; i--)
        {
            var p = new PlayerPackage();
            p.LoadData(Take(r));
            players.Add(p);
        }
    }

    static void Put(BinaryWriter w, byte[] d)
    {
        w.Write(d.Length);
        w.Write(d);
    }

    static byte[] Take(BinaryReader r)
    {
        // Reads the int length prefix, then that many bytes; BinaryReader returns fewer bytes if
        // the stream ends first.
        return r.ReadBytes(r.ReadInt32());
    }
}
