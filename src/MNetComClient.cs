using System;
using System.Runtime;
using System.Runtime.InteropServices;


namespace MNetCom
{
    // The delegate for MSE records from the callback
    public delegate void MNC_SECallback(object myClassPtr, MSERec records, Int32 numRecords, String objectName);

    // The delegate for MST records from the callback
    public delegate void MNC_STCallback(object myClassPtr, MSTRec records, Int32 numRecords, String objectName);

    // The delegate for MTT records from the callback
    public delegate void MNC_TTCallback(object myClassPtr, MTTRec records, Int32 numRecords, String objectName);

    // The delegate for MCR records from the callback
    public delegate void MNC_CSCCallback(object myClassPtr, MCRRec records, Int32 numRecords, String objectName);

    // The delegate for MEvent records from the callback
    public delegate void MNC_EVCallback(object myClassPtr, MEventRec records, Int32 numRecords, String objectName);

    // The delegate for MVT records from the callback
    public delegate void MNC_VTCallback(object myClassPtr, MVideoRec records, Int32 numRecords, String objectName);

    public partial class MNetComClient : IDisposable
    {
        /// <summary>
        /// Each record type has its own delegate; a type whose delegate stays null has no callback
        /// to receive it.
        /// </summary>
        public MNC_SECallback mSECallback = null;           // delegate for MSE records from the callback
        public MNC_STCallback mSTCallback = null;           // delegate for MST records from the callback
        public MNC_TTCallback mTTCallback = null;           // delegate for MTT records from the callback
        public MNC_CSCCallback mCSCCallback = null;         // delegate for MCR records from the callback
        public MNC_EVCallback mEVCallback = null;           // delegate for MEvent records from the callback
        public MNC_VTCallback mVTCallback = null;           // delegate for MVT records from the callback

        /// <summary>
        /// This object is handed back as the first delegate argument, so the handler can reach its
        /// own state.
        /// </summary>
        public object mSECallbackObject = null;             // object to callback for MSE records after adding callback
        public object mSTCallbackObject = null;             // object to callback for MST records after adding callback
        public object mTTCallbackObject = null;             // object to callback for MTT records after adding callback
        public object mCSCCallbackObject = null;            // object to callback for MCR records after adding callback
        public object mEVCallbackObject = null;             // object to callback for MEvent records after adding callback
        public object mVTCallbackObject = null;             // object to callback for MVT records after adding callback


        /// <summary>
        /// Points to the native client; every native call below passes this pointer.
        /// </summary>
        unsafe private NetComClient* pClient;               // pointer to Client object

        // client singleton for callbacks
        static MNetComClient                                mThisPtr = null;

        /// <summary>
        /// Creates the native client; the new client is the one that GetMNC returns.
        /// </summary>
        unsafe public MNetComClient()
        {
            pClient = NetComCLI.MNetComClient_CreateClient();
            mThisPtr = this;
        }

        /// <summary>
        /// This function opens a connection from MNetcomClient to NetComServer, closing
        /// any connection that is already open.
        /// </summary>
        /// <param name="serverName">the server to connect to</param>
        /// <returns> true if the connection is open; false otherwise</returns>
        ///

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public Boolean ConnectToServer(String serverName)
        {
            Boolean ret_bool;
            ret_bool = NetComCLI.MNetComClient_ConnectToServer(pClient, serverName);
            return ret_bool;
        }

        /// <summary>
        /// This function closes the connection MNetcomClient has with NetComServer, if
        /// it is open.  
        ///
        /// Returns true if the connection is gracefully closed. Returns true if there is
        /// no connection to close as well.
        /// </summary>
        /// <returns> true if it is ok to delete self; false otherwise</returns>
        ///

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public Boolean DisconnectFromServer()
        {
            Boolean ret_bool;
            // Also returns true when no connection is open, so callers may treat true as safe to
            // delete the client.
            ret_bool = NetComCLI.MNetComClient_DisconnectFromServer(pClient);
            return ret_bool;
        }

        /// <summary>
        /// Returns whether or not the client is connected to the
        /// server.
        /// 
        /// </summary>
        /// <returns> true if it is connected; false otherwise</returns>
        ///

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public Boolean AreWeConnected()
        {
            Boolean ret_bool;
            // The answer comes from the native client, so it reflects the link state at the moment
            // of the call.
            ret_bool = NetComCLI.MNetComClient_AreWeConnected(pClient);
            return ret_bool;
        }


        /// <summary>
        /// Returns the net com client singleton
        /// 
        /// </summary>
        /// <returns> the net com client object </returns>
        ///
	    public static MNetComClient GetMNC()
	    {
		    // The value is null until something assigns mThisPtr; static callbacks use it to find
		    // the live client.
		    return mThisPtr;
	    }


        /// <summary>
        /// This function is called to clean up resources when disposed.
        /// 
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // The native client is only released on an explicit Dispose; the finalizer path with
            // false does nothing here.
            if (disposing)
            {
                DestroyClient();
            }
        }

        /// <summary>
        /// The native client calls this with the records it received; the live client hands them
        /// to the delegate for their type, with that type's callback object as first argument.
        /// </summary>
        internal static void RecordsCallback(object records, Int32 numRecords, String objectName)
        {
            MNetComClient mnc = GetMNC();
            switch (records)
            {
                case MSERec se:
                    mnc.mSECallback?.Invoke(mnc.mSECallbackObject, se, numRecords, objectName);
                    break;
                case MSTRec st:
                    mnc.mSTCallback?.Invoke(mnc.mSTCallbackObject, st, numRecords, objectName);
                    break;
                case MTTRec tt:
                    mnc.mTTCallback?.Invoke(mnc.mTTCallbackObject, tt, numRecords, objectName);
                    break;
                case MCRRec cr:
                    mnc.mCSCCallback?.Invoke(mnc.mCSCCallbackObject, cr, numRecords, objectName);
                    break;
                case MEventRec ev:
                    mnc.mEVCallback?.Invoke(mnc.mEVCallbackObject, ev, numRecords, objectName);
                    break;
                case MVideoRec vt:
                    mnc.mVTCallback?.Invoke(mnc.mVTCallbackObject, vt, numRecords, objectName);
                    break;
            }
        }

        /// <summary>
        /// Releases the native client, which closes its connection.
        /// </summary>
        unsafe private void DestroyClient()
        {
            NetComCLI.MNetComClient_DestroyClient(pClient);
            pClient = null;
        }

        /// <summary>
        /// This function is called to clean up resources when disposed.
        /// REQUIRED by IDisposable
        /// </summary>
        public void Dispose()
        {
            // After the native client is released no finalization is needed, so finalization is
            // suppressed.
            Dispose(true);
            // Request (hint) that the garbage collector not execute the destructor
            GC.SuppressFinalize(this);
        }

    };

}
