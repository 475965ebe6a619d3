/*
 * Serializes the camera pose as seven floats: position, Euler angles and field of view, 28 bytes
 * in all. LoadData must read in the same order that GetData writes.
 */
using System.IO;
using UnityEngine;

// Kameranin yeri ve acisi, sunucudan istemciye
public class CameraPackage
{
    public Vector3 position;
    public Vector3 eulerAngles;
    public float fieldOfView;

    public byte[] GetData()
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        w.Write(position.x); w.Write(position.y); w.Write(position.z);
        w.Write(eulerAngles.x); w.Write(eulerAngles.y); w.Write(eulerAngles.z);
        w.Write(fieldOfView);
        return m.ToArray();
    }

    public void LoadData(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data));
        // A shorter array makes BinaryReader throw EndOfStreamException.
        position = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        eulerAngles = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        fieldOfView = r.ReadSingle();
    }
}
