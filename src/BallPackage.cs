/*
 * Packs the ball's speed, position and glow flag into bytes and back. LoadData reads in exactly
 * the order GetData writes (four floats, then one bool, 17 bytes in all), so the two must change
 * together.
 */
using System.IO;
using UnityEngine;

// Topun hizi, yeri ve parlamasi
public class BallPackage
{
    public float speed;
    public Vector3 position;
    public bool glowEffect;

    public byte[] GetData()
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        w.Write(speed); w.Write(position.x); w.Write(position.y); w.Write(position.z); w.Write(glowEffect);
        return m.ToArray();
    }

    public void LoadData(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data));
        speed = r.ReadSingle();
        position = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        glowEffect = r.ReadBoolean();
    }
}
