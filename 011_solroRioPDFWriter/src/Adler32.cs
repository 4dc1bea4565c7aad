/*
 * Computes an Adler-32 checksum over part of a byte array, continuing from an earlier checksum
 * value so data can be summed in pieces.
 */
namespace solroRio.PDFWriter
{
    internal sealed class Adler32
    {
        private const int BASE = 65521;
        private const int NMAX = 5552;
        
        /// <summary>
        /// The running value keeps sum c in its high 16 bits and sum b in its low 16 bits. A null
        /// buffer returns 1, the Adler-32 starting value, whatever adler is. Example: adler 1 over
        /// the single byte 97 gives b = 98 and c = 98, so the result is (98 &lt;&lt; 16) | 98.
        /// </summary>
        internal long adler32(long adler, byte[] buf, int index, int len)
        {
            int a;
            if ((buf == null))
            {
                return 1;
            }
            long b = (adler & 65535);
            long c = ((adler >> 16) 
                        & 65535);
            while ((len > 0))
            {
                // Bytes are taken in blocks of at most 5552, so the modulo reductions below run
                // once per block rather than once per byte. The range index..index+len must lie
                // inside buf.
                a = ((len < 5552) 
                            ? len
                            : 5552);
                len = (len - a);
                // Unrolled by 16. Each byte adds to b, then the new b adds to c, so earlier bytes
                // weigh more in c.
                for (; (a >= 16); a = (a - 16))
                {
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                    b = (b + (buf[index++] & 255));
                    c = (c + b);
                }
                // The up to 15 bytes left in the block are summed one at a time.
                if ((a != 0))
                {
                    do 
                    {
                        b = (b + (buf[index++] & 255));
                        c = (c + b);
                    }
                    while ((--a != 0));
                }
                // Both sums are reduced modulo 65521, the largest prime below 65536, once per
                // block.
                b = (b % 65521);
                c = (c % 65521);
            }
            return ((c << 16) 
                        | b);
        }
    }
}
