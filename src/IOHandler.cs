/*
 * Wraps one connected TcpClient, turns off Nagle batching and builds an IOManager over its network
 * stream.
 */
using System.Net.Sockets;

// Sunucuya bagli bir istemci
public class IOHandler
{
    public TcpClient tcp;
    public IOManager manager;

    public IOHandler(TcpClient tcp)
    {
        this.tcp = tcp;
        tcp.NoDelay = true;
        manager = new IOManager(tcp.GetStream());
    }
}
