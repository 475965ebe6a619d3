/*
 * Runs a TCP listener whose background thread accepts clients, wraps each in an IOHandler and
 * serves it on its own background thread. Each serving loop calls the current OnExecute repeatedly
 * until running is cleared or the connection fails. Stop clears running, stops the listener and
 * closes every tracked connection. The handlers list is shared across threads, so every access to
 * it takes its lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

// Her bagli istemci kendi is parcaciginda; her istekte OnExecute cagrilir
public class TCPServer
{
    public TCPSocketEvent OnExecute;
    TcpListener listener;
    volatile bool running;
    List<IOHandler> handlers = new List<IOHandler>();

    public void Start(int port)
    {
        listener = new TcpListener(IPAddress.Any, port);
        listener.Start();
        running = true;
        var t = new Thread(AcceptLoop);
        t.IsBackground = true;
        t.Start();
    }

    public void Stop()
    {
        running = false;
        listener.Stop();
        lock (handlers)
        {
            foreach (var h in handlers) h.tcp.Close();
            handlers.Clear();
        }
    }

    void AcceptLoop()
    {
        try
        {
            while (running)
            {
                // AcceptTcpClient blocks. Stop's listener.Stop makes it throw, and the catches
                // below turn that into a quiet exit from the loop.
                var h = new IOHandler(listener.AcceptTcpClient());
                lock (handlers) handlers.Add(h);
                var t = new Thread(() => Serve(h));
                t.IsBackground = true;
                t.Start();
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
    }

    void Serve(IOHandler h)
    {
        try
        {
            while (running)
            {
                // Copies the delegate first, so it cannot become null between the check and the
                // call. With no handler set, the thread sleeps 10 ms instead of spinning.
                var e = OnExecute;
                if (e != null) e(h);
                else Thread.Sleep(10);
            }
        }
        catch (Exception ex)
        {
            // IO and disposed-object errors are expected when either side closes, so they are not
            // logged.
            if (!(ex is IOException || ex is ObjectDisposedException)) Debug.Log(ex);
        }
        // Whichever way the loop ends, the connection is closed and dropped from the shared list.
        h.tcp.Close();
        lock (handlers) handlers.Remove(h);
    }
}
