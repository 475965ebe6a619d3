/*
 * Writes the bar's visibility and fill percent as a bool followed by a float, five bytes in all,
 * and LoadData reads them back in that order.
 */
using System.IO;

// Sut cubugu: gorunur mu, yuzde kac dolu
public class ShotBarPackage
{
    public bool visible;
    public float percent;

    public byte[] GetData()
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        w.Write(visible); w.Write(percent);
        return m.ToArray();
    }

    public void LoadData(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data));
        visible = r.ReadBoolean(); percent = r.ReadSingle();
    }
}
