using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MNetCom;
using Xunit;

namespace MNetCom.Tests
{
    // One class: the client singleton is static, so these tests must not run in parallel.
    public class MNetComClientTests : IDisposable
    {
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
            Assert.True(Ended(first));
            Assert.True(client.AreWeConnected());

            Assert.True(client.DisconnectFromServer());
            Assert.False(client.AreWeConnected());
            Assert.True(client.DisconnectFromServer());
        }

        [Fact]
        public void BadServerNamesAreRefused()
        {
            Assert.False(client.ConnectToServer(""));
            Assert.False(client.ConnectToServer("127.0.0.1"));
            server.Stop();
            Assert.False(client.ConnectToServer(serverName));
            Assert.False(client.AreWeConnected());
        }

        [Fact]
        public void ServerClosingEndsTheConnection()
        {
            Assert.True(client.ConnectToServer(serverName));
            server.AcceptTcpClient().Close();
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
        public void GetMNCReturnsTheNewestClient()
        {
            Assert.Same(client, MNetComClient.GetMNC());
        }
    }
}
