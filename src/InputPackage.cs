/*
 * Turns one client's input state into bytes with BinaryWriter and back with BinaryReader. LoadData
 * must read the fields in exactly the order GetData writes them: the key as an int, direction x
 * and y as floats, then the four flags.
 */
using System.IO;
using UnityEngine;

// Istemcinin tuslari ve yonu, sunucudaki UIController2 icin
public class InputPackage
{
    public JKey activeKey;
    public Vector2 direction;
    public bool isSprintKeyPress;
    public bool isPressKeyPress;
    public bool isSelectKeyPress;
    public bool isDashKeyPress;

    public byte[] GetData()
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        // The layout is 16 bytes: 4 for the key, 8 for the direction and one per flag. Changing
        // the order on one side only would misread every later field.
        w.Write((int)activeKey); w.Write(direction.x); w.Write(direction.y);
        w.Write(isSprintKeyPress); w.Write(isPressKeyPress); w.Write(isSelectKeyPress); w.Write(isDashKeyPress);
        return m.ToArray();
    }

    public void LoadData(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data));
        activeKey = (JKey)r.ReadInt32(); direction = new Vector2(r.ReadSingle(), r.ReadSingle());
        isSprintKeyPress = r.ReadBoolean(); isPressKeyPress = r.ReadBoolean();
        isSelectKeyPress = r.ReadBoolean(); isDashKeyPress = r.ReadBoolean();
    }
}
