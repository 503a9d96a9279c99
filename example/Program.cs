/*
 * Subscribes a console printer to all six record types, connects to the server named on the
 * command line, and lets records print until Enter is pressed. Each callback object is a label
 * that comes back as the first argument of its delegate, so every printed line starts with the
 * stream kind and then the record's object name. After Enter it shows the connection state,
 * disconnects, shows it again and disposes the client.
 */
using System;
using MNetCom;

namespace MNetComExample
{
    // Connects to the NetCom server given as host:port and prints each record it streams.
    class Program
    {
        static void Main(String[] args)
        {
            MNetComClient client = new MNetComClient();
            // The string set here comes back as o in mSECallback, and the other five pairs work
            // the same way.
            client.mSECallbackObject = "single electrode";
            client.mSTCallbackObject = "stereotrode";
            client.mTTCallbackObject = "tetrode";
            client.mCSCCallbackObject = "csc";
            client.mEVCallbackObject = "events";
            client.mVTCallbackObject = "video";
            client.mSECallback = (o, r, n, name) => Console.WriteLine($"{o} {name} MSERec t={r.qwTimeStamp} cell={r.dwCellNumber} snData[0,0]={r.snData[0, 0]}");
            client.mSTCallback = (o, r, n, name) => Console.WriteLine($"{o} {name} MSTRec t={r.qwTimeStamp} cell={r.dwCellNumber} snData[0,1]={r.snData[0, 1]}");
            client.mTTCallback = (o, r, n, name) => Console.WriteLine($"{o} {name} MTTRec t={r.qwTimeStamp} cell={r.dwCellNumber} snData[0,3]={r.snData[0, 3]}");
            client.mCSCCallback = (o, r, n, name) => Console.WriteLine($"{o} {name} MCRRec t={r.qwTimeStamp} valid={r.dwNumValidSamples} snSamples[0]={r.snSamples[0]}");
            client.mEVCallback = (o, r, n, name) => Console.WriteLine($"{o} {name} MEventRec t={r.qwTimeStamp} ttl={r.nttl} EventString={r.EventString}");
            client.mVTCallback = (o, r, n, name) => Console.WriteLine($"{o} {name} MVideoRec t={r.qwTimeStamp} x={r.dnextracted_x} y={r.dnextracted_y}");

            // args[0] is host:port, split at its last colon; the call returns False when the port
            // isn't a number or the connection fails.
            Console.WriteLine("ConnectToServer: " + client.ConnectToServer(args[0]));
            // Records arrive on a background reader thread, so they print while this line waits
            // for Enter.
            Console.ReadLine();
            Console.WriteLine("AreWeConnected: " + client.AreWeConnected());
            Console.WriteLine("DisconnectFromServer: " + client.DisconnectFromServer());
            Console.WriteLine("AreWeConnected: " + client.AreWeConnected());
            client.Dispose();
        }
    }
}
