using System;

namespace MNetCom
{
    // <summary>
    // This is the C# representation of the MSERec_t message.
    // </summary>
    public class MSERec
    {
        public UInt64 qwTimeStamp;          // timestamp
        public UInt32 dwScNumber;           // Sc
        public UInt32 dwCellNumber;         // cell number    
        public Int32[] dnParams;            // additional parameters
        public Int16[,] snData;             // MSE data


        public MSERec()
        {
        	// Each record carries eight extra parameters, and a new record starts with all of them
        	// zero.
        	dnParams = new Int32[8];
            // The data array holds 32 rows by one column, one column per channel of this record
            // type.
            snData = new Int16[32,1];
       }
    }
}
