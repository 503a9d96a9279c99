using System;

namespace MNetCom
{
    // <summary>
    // This is the C# representation of the MCRRec_t message.
    // It represents CSC messages.
    // </summary>
    public class MCRRec
    {
        public UInt64 qwTimeStamp;          // timestamp
        public UInt32 dwChannelNum;         // channel number
        public UInt32 dwSampleFreq;         // sample frequncy
        /// <summary>
        /// Readers should bound loops by this count rather than by the array length.
        /// </summary>
        public UInt32 dwNumValidSamples;    // number of valid samples in snSamples
        public Int16[] snSamples;           // array of samples


        public MCRRec()
        {
        	// The array is always 512 long; only the first dwNumValidSamples entries hold real
        	// samples.
        	snSamples = new Int16[512];
        }
    }
}
