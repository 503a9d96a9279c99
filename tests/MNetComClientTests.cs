/*
 * Runs the client against a real loopback TCP listener that each test owns, and xUnit builds a
 * fresh listener and client for every test and disposes them afterwards. The tests cover
 * connection state through connect, reconnect, disconnect and dispose, and check that bad server
 * names fail. They also check that tab-separated record lines written by the listener reach the
 * delegate of their type with the callback object, the count 1 and the object name.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MNetCom;
using Xunit;

namespace MNetCom.Tests
{
    // One class: the client singleton is static, so these tests must not run in parallel.
    public class MNetComClientTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, which the constructor reads back into the
        /// host:port name.
        /// </summary>
        readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        readonly MNetComClient client = new MNetComClient();
        readonly String serverName;

        public MNetComClientTests()
        {
            server.Start();
            serverName = "127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
        }

        public void Dispose()
        {
            client.Dispose();
            server.Stop();
        }

        // True once the server's side of the connection reads its end.
        static Boolean Ended(TcpClient accepted)
        {
            // A read of zero bytes means the client closed its side, and the timeout makes a
            // connection left open throw after five seconds instead of hanging.
            accepted.ReceiveTimeout = 5000;
            return accepted.GetStream().Read(new Byte[1], 0, 1) == 0;
        }

        [Fact]
        public void ConnectsReportsAndDisconnects()
        {
            Assert.False(client.AreWeConnected());
            Assert.True(client.ConnectToServer(serverName));
            TcpClient first = server.AcceptTcpClient();
            Assert.True(client.AreWeConnected());

            // Connecting again first drops the old connection.
            Assert.True(client.ConnectToServer(serverName));
            // Reconnecting closed the first connection, so its accepted socket sees end of stream.
            Assert.True(Ended(first));
            Assert.True(client.AreWeConnected());

            Assert.True(client.DisconnectFromServer());
            Assert.False(client.AreWeConnected());
            // A second disconnect with nothing open still reports true.
            Assert.True(client.DisconnectFromServer());
        }

        [Fact]
        public void BadServerNamesAreRefused()
        {
            // Neither name has a colon, so both fail before any connection is tried.
            Assert.False(client.ConnectToServer(""));
            Assert.False(client.ConnectToServer("127.0.0.1"));
            // With the listener stopped, the connection attempt is refused and the call returns
            // false.
            server.Stop();
            Assert.False(client.ConnectToServer(serverName));
            Assert.False(client.AreWeConnected());
        }

        [Fact]
        public void ServerClosingEndsTheConnection()
        {
            Assert.True(client.ConnectToServer(serverName));
            server.AcceptTcpClient().Close();
            // The reader thread closes the socket only after it sees end of stream, so the state
            // turns false after a delay that SpinUntil polls for.
            Assert.True(SpinWait.SpinUntil(() => !client.AreWeConnected(), 5000));
        }

        [Fact]
        public void DisposeClosesTheConnection()
        {
            Assert.True(client.ConnectToServer(serverName));
            TcpClient accepted = server.AcceptTcpClient();
            client.Dispose();
            Assert.True(Ended(accepted));
            Assert.False(client.AreWeConnected());
        }

        [Fact]
        public void RecordsReachTheDelegatesOfTheirTypes()
        {
            List<object> calls = new List<object>();
            MSTRec st = null;
            MCRRec cr = null;
            MEventRec ev = null;
            MVideoRec vt = null;
            client.mSTCallbackObject = "spikes";
            client.mSTCallback = (o, r, n, name) => { st = r; calls.AddRange(new[] { o, n, name }); };
            client.mCSCCallbackObject = this;
            client.mCSCCallback = (o, r, n, name) => { cr = r; calls.AddRange(new[] { o, n, name }); };
            client.mEVCallbackObject = 7;
            client.mEVCallback = (o, r, n, name) => { ev = r; calls.AddRange(new[] { o, n, name }); };
            // mVTCallbackObject is left unset, so the video call records null as its object; with
            // mTTCallback unset the MTTRec line adds nothing, and the reader skips the Unknown
            // line.
            client.mVTCallback = (o, r, n, name) => { vt = r; calls.AddRange(new[] { o, n, name }); };
            Assert.True(client.ConnectToServer(serverName));
            // Disposing the accepted socket after writing ends the stream, so the wait below
            // finishes only after every line has been read.
            using (TcpClient accepted = server.AcceptTcpClient())
            {
                Byte[] lines = Encoding.ASCII.GetBytes(
                    "MSTRec\tST1\tqwTimeStamp=100\tdwCellNumber=3\tsnData=1,2,-3\n" +
                    "MTTRec\tTT1\tqwTimeStamp=150\n" +
                    "Unknown\tX1\tqwTimeStamp=1\n" +
                    "MCRRec\tCSC1\tdwNumValidSamples=2\tsnSamples=7,8\n" +
                    "MEventRec\tEvents\tnttl=5\tEventString=start of trial\n" +
                    "MVideoRec\tVT1\tdnextracted_x=11\tdntargets=4,5\n");
                accepted.GetStream().Write(lines, 0, lines.Length);
            }
            Assert.True(SpinWait.SpinUntil(() => !client.AreWeConnected(), 5000));

            Assert.Equal(new object[] { "spikes", 1, "ST1", this, 1, "CSC1", 7, 1, "Events", null, 1, "VT1" }, calls);
            Assert.Equal(100UL, st.qwTimeStamp);
            Assert.Equal(3U, st.dwCellNumber);
            // snData fills row by row: with two columns, 1,2,-3 land in [0,0], [0,1] and [1,0],
            // and [1,1] keeps its default 0.
            Assert.Equal(new Int16[] { 1, 2, -3, 0 }, new[] { st.snData[0, 0], st.snData[0, 1], st.snData[1, 0], st.snData[1, 1] });
            Assert.Equal(2U, cr.dwNumValidSamples);
            Assert.Equal(new Int16[] { 7, 8, 0 }, cr.snSamples[..3]);
            Assert.Equal(5, ev.nttl);
            // Lines split only on tabs, so the spaces inside a value survive.
            Assert.Equal("start of trial", ev.EventString);
            Assert.Equal(11, vt.dnextracted_x);
            Assert.Equal(new[] { 4, 5, 0 }, vt.dntargets[..3]);
        }

        [Fact]
        public void GetMNCReturnsTheNewestClient()
        {
            Assert.Same(client, MNetComClient.GetMNC());
        }
    }
}
