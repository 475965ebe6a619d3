/*
 * Frames each message on the shared stream as a four-byte length followed by the bytes; strings
 * travel as UTF-8, so each ReadString must pair with the peer's WriteString.
 */
using System.IO;
using System.Text;

// Soket uzerinde boyu onde yazilan mesajlar; soket kapaninca okuma ve yazma hata firlatir
public class IOManager
{
    const int MaxMessageLength = 1 << 20;
    BinaryReader reader;
    BinaryWriter writer;

    public IOManager(Stream stream)
    {
        reader = new BinaryReader(stream);
        writer = new BinaryWriter(stream);
    }

    public string ReadString()
    {
        return Encoding.UTF8.GetString(ReadBytes());
    }

    public void WriteString(string s)
    {
        WriteBytes(Encoding.UTF8.GetBytes(s));
    }

    public byte[] ReadBytes()
    {
        int n = reader.ReadInt32();
        // A negative or over-one-mebibyte length is rejected before any buffer is allocated.
        if (n < 0 || n > MaxMessageLength) throw new InvalidDataException();
        var data = reader.ReadBytes(n);
        // BinaryReader.ReadBytes returns fewer bytes when the stream ends early.
        if (data.Length < n) throw new EndOfStreamException();
        return data;
    }

    public void WriteBytes(byte[] data)
    {
        writer.Write(data.Length);
        writer.Write(data);
        writer.Flush();
    }
}
