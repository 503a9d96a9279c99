// Stand-in for the native NetCom client library behind NetComCLI, which can't be had here.
// It keeps one TCP connection a client, to a server named host:port, and reads records from it in
// the README's line format, not in NetCom's own protocol.
using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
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
            StreamReader reader = new StreamReader(tcp.GetStream());
            new Thread(() => ReadRecords(tcp, reader)) { IsBackground = true }.Start();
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

        static readonly String[] recordTypes = { "MSERec", "MSTRec", "MTTRec", "MCRRec", "MEventRec", "MVideoRec" };

        /// <summary>
        /// Reads the connection a record a line, handing each to MNetComClient.RecordsCallback,
        /// until the server closes it or the client disconnects; then closes it, so that
        /// AreWeConnected turns false.
        /// </summary>
        static void ReadRecords(TcpClient tcp, StreamReader reader)
        {
            try
            {
                String line;
                while ((line = reader.ReadLine()) != null)
                {
                    String[] fields = line.Split('\t');
                    if (fields.Length > 1 && Array.IndexOf(recordTypes, fields[0]) >= 0)
                    {
                        MNetComClient.RecordsCallback(ReadRecord(fields), 1, fields[1]);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException)
            {
                // The client disconnected while reading.
            }
            tcp.Close();
        }

        /// <summary>
        /// Makes the record that fields name: its class, its object name, then field=value pairs;
        /// an array takes a comma list that fills it from its start, row by row.
        /// </summary>
        static Object ReadRecord(String[] fields)
        {
            Object record = Activator.CreateInstance(Type.GetType("MNetCom." + fields[0]));
            for (Int32 i = 2; i < fields.Length; i++)
            {
                Int32 equals = fields[i].IndexOf('=');
                FieldInfo field = record.GetType().GetField(fields[i].Substring(0, equals));
                String value = fields[i].Substring(equals + 1);
                if (!field.FieldType.IsArray)
                {
                    field.SetValue(record, Convert.ChangeType(value, field.FieldType));
                    continue;
                }
                Array array = (Array)field.GetValue(record);
                Int32 columns = array.Length / array.GetLength(0);
                String[] items = value.Split(',');
                for (Int32 n = 0; n < items.Length; n++)
                {
                    Object item = Convert.ChangeType(items[n], field.FieldType.GetElementType());
                    if (array.Rank == 2)
                    {
                        array.SetValue(item, n / columns, n % columns);
                    }
                    else
                    {
                        array.SetValue(item, n);
                    }
                }
            }
            return record;
        }
    }
}
