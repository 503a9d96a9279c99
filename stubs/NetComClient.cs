// Stand-in for the native NetCom client library behind NetComCLI, which can't be had here.
// It keeps one TCP connection a client, to a server named host:port; it is not NetCom's own
// protocol.
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace MNetCom
{
    /// <summary>
    /// The unmanaged client that MNetComClient.pClient points to.
    /// </summary>
    internal struct NetComClient
    {
        public IntPtr connection;           // GCHandle of the open TcpClient; zero when none is open
    }

    /// <summary>
    /// The calls MNetComClient makes into the native client.
    /// </summary>
    unsafe internal static class NetComCLI
    {
        public static NetComClient* MNetComClient_CreateClient()
        {
            NetComClient* client = (NetComClient*)Marshal.AllocHGlobal(sizeof(NetComClient));
            client->connection = IntPtr.Zero;
            return client;
        }

        public static void MNetComClient_DestroyClient(NetComClient* client)
        {
            MNetComClient_DisconnectFromServer(client);
            Marshal.FreeHGlobal((IntPtr)client);
        }

        public static Boolean MNetComClient_ConnectToServer(NetComClient* client, String serverName)
        {
            MNetComClient_DisconnectFromServer(client);
            Int32 colon = serverName.LastIndexOf(':');
            Int32 port;
            if (colon < 1 || !Int32.TryParse(serverName.Substring(colon + 1), out port))
            {
                return false;
            }
            TcpClient tcp = new TcpClient();
            try
            {
                tcp.Connect(serverName.Substring(0, colon), port);
            }
            catch (Exception)
            {
                tcp.Dispose();
                return false;
            }
            client->connection = GCHandle.ToIntPtr(GCHandle.Alloc(tcp));
            new Thread(() => ReadRecords(tcp)) { IsBackground = true }.Start();
            return true;
        }

        public static Boolean MNetComClient_DisconnectFromServer(NetComClient* client)
        {
            if (client != null && client->connection != IntPtr.Zero)
            {
                GCHandle handle = GCHandle.FromIntPtr(client->connection);
                ((TcpClient)handle.Target).Close();
                handle.Free();
                client->connection = IntPtr.Zero;
            }
            return true;
        }

        public static Boolean MNetComClient_AreWeConnected(NetComClient* client)
        {
            return client != null && client->connection != IntPtr.Zero
                && ((TcpClient)GCHandle.FromIntPtr(client->connection).Target).Connected;
        }

        /// <summary>
        /// Reads the connection until the server closes it or the client disconnects, then closes
        /// it, so that AreWeConnected turns false.
        /// </summary>
        static void ReadRecords(TcpClient tcp)
        {
            try
            {
                StreamReader reader = new StreamReader(tcp.GetStream());
                while (reader.ReadLine() != null)
                {
                }
            }
            catch (IOException)
            {
                // The client disconnected while reading.
            }
            tcp.Close();
        }
    }
}
