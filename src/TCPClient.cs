/*
 * Opens a TCP connection with Nagle's algorithm turned off, wraps its stream in an IOManager and
 * sets connected. Disconnect clears the flag before it closes the socket.
 */
using System.Net.Sockets;

public class TCPClient
{
    TcpClient tcp;
    public IOManager manager;
    public volatile bool connected;

    public void Connect(string host, int port)
    {
        tcp = new TcpClient();
        tcp.NoDelay = true;
        tcp.Connect(host, port);
        manager = new IOManager(tcp.GetStream());
        connected = true;
    }

    // bekleyen okuma hata ile doner, istemci donguleri biter
    public void Disconnect()
    {
        connected = false;
        tcp.Close();
    }
}
