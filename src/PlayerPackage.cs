/*
 * Turns one player's id, body and head facing, ground position and animation state into a byte
 * array, and LoadData reads it back.
 */
using System.IO;
using UnityEngine;

// Bir oyuncunun yeri, donusu ve animasyonu
public class PlayerPackage
{
    public int id;
    public float bodyRotation;
    public float headRotation;
    public Vector2 position;
    public bool animated;
    public Anim anim;
    public float animSpeed;

    public byte[] GetData()
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        // The layout is fixed at 29 bytes: int id, four floats, a one-byte bool, the anim as an
        // int and a float. LoadData must read the fields in exactly this order.
        w.Write(id); w.Write(bodyRotation); w.Write(headRotation); w.Write(position.x); w.Write(position.y);
        w.Write(animated); w.Write((int)anim); w.Write(animSpeed);
        return m.ToArray();
    }

    public void LoadData(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data));
        id = r.ReadInt32(); bodyRotation = r.ReadSingle(); headRotation = r.ReadSingle();
        position = new Vector2(r.ReadSingle(), r.ReadSingle());
        animated = r.ReadBoolean(); anim = (Anim)r.ReadInt32(); animSpeed = r.ReadSingle();
    }
}
