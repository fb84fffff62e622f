/*
 * Checks pcmCsClient against a loopback Server that answers each accepted connection with the next
 * canned reply. The first Server closes after each reply, so Execute and OLD_Execute must return
 * what arrived up to the close, and a port whose listener was stopped must raise PCMException. The
 * second Server keeps the connection open after a newline-terminated reply and records whether the
 * client then closes its side, which WaitFor polls for up to ten seconds.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using dortezo.runtime;
using Xunit;

public class PcmClientTests
{
    /// <summary>
    /// Serves connections in turn: reads a request up to its line break, sends the next reply,
    /// closes when closeAfterReply is set, and records whether the client then closed its side.
    /// </summary>
    sealed class Server
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, read back from LocalEndpoint in the
        /// constructor.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public int Port;
        public bool ClientClosed;

        public Server(bool closeAfterReply, params string[] replies)
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                foreach (string reply in replies)
                    using (Socket socket = listener.AcceptSocket())
                    {
                        byte[] buffer = new byte[4096];
                        string request = "";
                        // A request counts as complete only once it ends with CRLF.
                        while (!request.EndsWith("\r\n"))
                            request += Encoding.UTF8.GetString(buffer, 0, socket.Receive(buffer));
                        socket.Send(Encoding.UTF8.GetBytes(reply));
                        if (closeAfterReply)
                            continue;
                        // Receive returns 0 when the client closes its side; if five seconds pass
                        // first, the timeout's SocketException counts as not closed.
                        socket.ReceiveTimeout = 5000;
                        try { ClientClosed = socket.Receive(buffer) == 0; } catch (SocketException) { ClientClosed = false; }
                    }
                listener.Stop();
            }) { IsBackground = true }.Start();
        }
    }

    [Fact]
    public void ExecuteReadsUpToTheCloseAndClosesItsSocket()
    {
        Server server = new Server(true, "<pcm><a/></pcm>", "<pcm><b/></pcm>", "<pcm><c/></pcm>");
        pcmCsClient client = new pcmCsClient("127.0.0.1", server.Port) { RequestTimeoutSeconds = 10 };
        Assert.Equal("<pcm><a/></pcm>", client.Execute("<pcm/>"));
        Assert.Equal("<pcm><b/></pcm>", client.OLD_Execute("<pcm/>"));
        Assert.Equal("<pcm><c/></pcm>", client.Execute("<pcm/>"));

        // Starting and then stopping a listener leaves a loopback port with nothing listening, so
        // the connection is refused.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        client.DestinationEndPoint = (IPEndPoint)closed.LocalEndpoint;
        closed.Stop();
        Assert.Throws<PCMException>(() => client.Execute("<pcm/>"));
        // This server does not close after replying, so Execute must return without seeing a
        // close; the trailing newline stays in the returned text.
        server = new Server(false, "<pcm><d/></pcm>\n");
        client.DestinationEndPoint = new IPEndPoint(IPAddress.Loopback, server.Port);
        Assert.Equal("<pcm><d/></pcm>\n", client.Execute("<pcm/>"));
        Assert.True(Site.WaitFor(() => server.ClientClosed), "the client left its socket open");
    }
}
