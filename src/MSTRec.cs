using System;

namespace MNetCom
{
    // This is the C# representation of the MSTRec_t message.
    public class MSTRec
    {
        public UInt64 qwTimeStamp;          // timestamp
        public UInt32 dwScNumber;           // Sc
        public UInt32 dwCellNumber;         // cell number
        public Int32[] dnParams;            // additional parameters
        public Int16[,] snData;             // MST data

        public MSTRec()
        {
            // Eight extra parameters, all zero until the record is filled.
            dnParams = new Int32[8];
            // The data array holds 32 rows by two columns, one column per channel of this record
            // type.
            snData = new Int16[32, 2];
        }
    }
}
