using System;

namespace MNetCom
{
    // <summary>
    // This is the C# representation of the MTTRec_t message.
    // </summary>
    public class MTTRec
    {
        public UInt64 qwTimeStamp;          // timestamp
        public UInt32 dwScNumber;           // Sc
        public UInt32 dwCellNumber;         // cell number
        public Int32[] dnParams;            // additional parameters
        public Int16[,] snData;             // MTT data

        public MTTRec()
        {
            // Eight extra parameters, all zero until the record is filled.
            dnParams = new Int32[8];
            // The data array holds 32 rows by four columns, one column per channel of this record
            // type.
            snData = new Int16[32, 4];
        }
    }
}
