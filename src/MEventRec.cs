using System;

namespace MNetCom
{
    // This is the C# representation of the MEventRec_t message.
    public class MEventRec
    {

        /// <summary>
        /// The value 0xBBAA does not fit in a signed 16-bit field, so it reads as a negative number
        /// here.
        /// </summary>
        public Int16 nstx;                  // Must be 0xBBAA for network consistency
        public Int16 npkt_id;               // Packet ID
        public Int16 npkt_data_size;        // The size of the dnData array, in bytes.
        public Int64 qwTimeStamp;           // Timestamp
        public Int16 nevent_id;             // Event ID
        public Int16 nttl;
        public Int16 ncrc;                  // Hash all the values (including nstx).  For network corruption check purposes.
        public Int16 ndummy1;
        public Int16 ndummy2;


        public Int32[] dnExtra;             // Additional  data  can be placed here.

        /// <summary>
        /// This string starts out null and stays null until something assigns it.
        /// </summary>
        public String EventString;           // The data to send; cannot be much more than 255 bytes

        public MEventRec()
        {
            // Eight extra values, all zero until the record is filled.
            dnExtra = new Int32[8];
        }
    }
}
