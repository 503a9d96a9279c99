using System;

namespace MNetCom
{
    // <summary>
    // This is the C# representation of the MVideoRec_t message.
    // It represents video tracking (VT) messages.
    // </summary>
    public class MVideoRec
    {
        /// <summary>
        /// The header fields are unsigned here, so 0xBBAA fits as it stands, unlike the signed
        /// field in MEventRec.
        /// </summary>
        public UInt16 swstx;                // Must be 0xBBAA for network consistency
        public UInt16 swid;                 // Packet ID
        public UInt16 swdata_size;          // The size of the dnData array, in bytes.
        public UInt64 qwTimeStamp;          // Timestamp
        public UInt32[] dwPoints;             // (x,y) vertex coordinates

        public Int16 sncrc;                  // Hash all the values (including nstx).  For network corruption check purposes.

        public Int32 dnextracted_x;          // Sample pt., x-coordinate
        public Int32 dnextracted_y;          // Sample pt., y-coordinate
        public Int32 dnextracted_angle;      // Average saccade angle
        public Int32[] dntargets;            // Target coordinates

        public MVideoRec()
        {
            // Coordinates are packed in 400 unsigned entries, and all of them are zero until the
            // record is filled.
            dwPoints = new UInt32[400];
            // Fifty target entries, all zero until the record is filled.
            dntargets = new Int32[50];
        }
    }
}
