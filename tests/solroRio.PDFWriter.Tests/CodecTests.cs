using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// The stream codecs behind FlateDecode/LZWDecode streams and the standard security handler
    /// (Helper.Inflate/CompressBytes/DecodeLzw, PdfEncryption).
    /// </summary>
    public class CodecTests
    {
        private static byte[] Deflate(byte[] data, int level)
        {
            var output = new MemoryStream();
            var deflater = new ZDeflaterOutputStream(output, level);
            // Two writes, as CompressObjects writes one object after another.
            deflater.Write(data, 0, data.Length / 2);
            deflater.Write(data, data.Length / 2, data.Length - data.Length / 2);
            deflater.Finish();
            return output.ToArray();
        }

        private static byte[] Inflate(byte[] zlib, int bufferSize)
        {
            var input = new ZInflaterInputStream(new MemoryStream(zlib));
            var output = new MemoryStream();
            var buffer = new byte[bufferSize];
            int count;
            while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, count);
            }
            input.Close();
            return output.ToArray();
        }

        [Fact]
        public void Flate_writes_zlib_that_reads_back_at_every_level()
        {
            byte[] data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 400).Select(i => $"{i} 0 0 RG {i % 7} {i % 13} m {i * 3} 712 l S\n")));
            foreach (int level in new[] { -1, 0, 1, 6, 9 })
            {
                byte[] zlib = Deflate(data, level);
                Assert.Equal(0x78, zlib[0]);
                Assert.Equal(0, (zlib[0] * 256 + zlib[1]) % 31);
                // The trailer is the Adler-32 of the input, most significant byte first.
                long adler = new Adler32().adler32(1, data, 0, data.Length);
                Assert.Equal(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, zlib.Skip(zlib.Length - 4).ToArray());
                Assert.Equal(data, Inflate(zlib, 4092));
                // The lenient reader of Helper.InflateStream reads one byte at a time.
                Assert.Equal(data, Inflate(zlib, 1));
            }
            Assert.True(Deflate(data, 9).Length < data.Length / 3);
        }

        [Fact]
        public void Flate_reads_a_stream_written_by_zlib_and_rejects_data_without_a_zlib_header()
        {
            // zlib.compress(3 lines of page content, 9)
            byte[] zlib =
            {
                0x78, 0xDA, 0x73, 0x0A, 0x51, 0xD0, 0x77, 0x33, 0x54, 0x30, 0x34, 0x52, 0x08, 0x49, 0x53, 0x30, 0x37, 0x52, 0x30, 0x07,
                0xB1, 0x52, 0x14, 0x34, 0x3C, 0x52, 0x73, 0x72, 0xF2, 0x75, 0x14, 0x02, 0x5C, 0xDC, 0x34, 0x15, 0x42, 0xB2, 0x14, 0x5C,
                0x43, 0xB8, 0x9C, 0x68, 0xA0, 0x12, 0x00, 0x5C, 0x42, 0x1E, 0x01
            };
            string text = string.Concat(Enumerable.Repeat("BT /F1 12 Tf 72 712 Td (Hello, PDF) Tj ET\n", 3));
            Assert.Equal(text, Encoding.ASCII.GetString(Inflate(zlib, 4092)));
            // The same deflate data without its header: Helper.InflateStream returns null (strict)
            // or what it decoded so far (lenient) when the reader throws.
            Assert.Throws<InvalidDataException>(() => Inflate(zlib.Skip(2).ToArray(), 1));
            Assert.Throws<EndOfStreamException>(() => Inflate(new byte[0], 1));
            Assert.Equal(0x11E60398L, new Adler32().adler32(1, Encoding.ASCII.GetBytes("Wikipedia"), 0, 9));
        }

        [Fact]
        public void Lzw_decodes_the_example_of_the_pdf_format()
        {
            // 45 45 45 45 45 65 45 45 45 66 encoded as 256 45 258 258 65 259 66 257 (9-bit codes).
            byte[] encoded = { 0x80, 0x0B, 0x60, 0x50, 0x22, 0x0C, 0x0C, 0x85, 0x01 };
            var output = new MemoryStream();
            new LzwDecoder().Decode(encoded, output);
            Assert.Equal(new byte[] { 45, 45, 45, 45, 45, 65, 45, 45, 45, 66 }, output.ToArray());
        }

        [Fact]
        public void Lzw_decodes_long_data_across_the_code_width_changes_and_table_clears()
        {
            var random = new Random(7);
            byte[] data = new byte[30000];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)"ABCD"[random.Next(4)];
            }
            byte[] encoded = LzwEncode(data, out int clears);
            Assert.True(clears >= 1, "the table fills and is cleared");
            var output = new MemoryStream();
            new LzwDecoder().Decode(encoded, output);
            Assert.Equal(data, output.ToArray());
        }

        /// <summary>
        /// An LZW encoder as PDF writers use it (EarlyChange 1): a clear code first, codes of 9 to 12
        /// bits, the width growing when the decoder's table reaches 511, 1023 and 2047 entries, and a
        /// clear code before the table would need 13 bits.
        /// </summary>
        private static byte[] LzwEncode(byte[] data, out int clears)
        {
            var output = new MemoryStream();
            var table = new System.Collections.Generic.Dictionary<string, int>();
            int next = 258, decoderNext = 258, bits = 0, bitCount = 0, clearCount = 0;
            bool firstAfterClear = true;
            void Write(int code)
            {
                int width = decoderNext >= 2047 ? 12 : decoderNext >= 1023 ? 11 : decoderNext >= 511 ? 10 : 9;
                bits = (bits << width) | code;
                bitCount += width;
                while (bitCount >= 8)
                {
                    output.WriteByte((byte)(bits >> (bitCount - 8)));
                    bitCount -= 8;
                    bits &= (1 << bitCount) - 1;
                }
            }
            void Clear()
            {
                Write(256);
                table.Clear();
                for (int i = 0; i < 256; i++)
                {
                    table[((char)i).ToString()] = i;
                }
                next = 258;
                decoderNext = 258;
                firstAfterClear = true;
            }
            void Emit(int code)
            {
                Write(code);
                // The decoder adds an entry for every code but the first after a clear.
                if (!firstAfterClear)
                {
                    decoderNext++;
                }
                firstAfterClear = false;
            }
            Clear();
            string w = string.Empty;
            foreach (byte b in data)
            {
                string wc = w + (char)b;
                if (table.ContainsKey(wc))
                {
                    w = wc;
                    continue;
                }
                Emit(table[w]);
                table[wc] = next++;
                w = ((char)b).ToString();
                if (next == 4093)
                {
                    Emit(table[w]);
                    w = string.Empty;
                    Clear();
                    clearCount++;
                }
            }
            if (w.Length > 0)
            {
                Emit(table[w]);
            }
            Write(257);
            if (bitCount > 0)
            {
                output.WriteByte((byte)(bits << (8 - bitCount)));
            }
            clears = clearCount;
            return output.ToArray();
        }

        private static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        [Fact]
        public void Rc4_gives_the_known_vectors_and_uses_only_the_given_lengths()
        {
            var rc4 = new Rc4Cipher();
            Assert.Equal(Hex("BBF316E8D940AF0AD3"), rc4.a(Encoding.ASCII.GetBytes("Plaintext"), Encoding.ASCII.GetBytes("Key")));
            Assert.Equal(Hex("1021BF0420"), rc4.a(Encoding.ASCII.GetBytes("pedia"), Encoding.ASCII.GetBytes("Wiki")));
            Assert.Equal(Hex("45A01F645FC35B383552544B9BF5"), rc4.a(Encoding.ASCII.GetBytes("Attack at dawn"), Encoding.ASCII.GetBytes("Secret")));
            // PdfEncryption passes a buffer with a count and the object key with its length.
            Assert.Equal(Hex("BBF316E8D9"), rc4.a(Encoding.ASCII.GetBytes("Plaintext and more"), 5, Encoding.ASCII.GetBytes("Keyboard"), 3));
            // Decrypting is encrypting again.
            Assert.Equal(Encoding.ASCII.GetBytes("Plaintext"), rc4.a(Hex("BBF316E8D940AF0AD3"), Encoding.ASCII.GetBytes("Key")));
        }

        [Fact]
        public void Md5_gives_the_known_digests_incrementally_and_starts_over_after_each_digest()
        {
            var md5 = new Md5Hasher();
            Assert.Equal(Hex("d41d8cd98f00b204e9800998ecf8427e"), md5.a());
            // Algorithm 3 of the security handler adds arrays and the permission bytes one by one.
            md5.b(Encoding.ASCII.GetBytes("a"));
            md5.a((byte)'b');
            md5.b(Encoding.ASCII.GetBytes("c"));
            Assert.Equal(Hex("900150983cd24fb0d6963f7d28e17f72"), md5.a());
            // The 50 rounds of revision 3 hash the previous digest each time.
            byte[] once = md5.a(Encoding.ASCII.GetBytes("abc"));
            Assert.Equal(Hex("900150983cd24fb0d6963f7d28e17f72"), once);
            Assert.Equal(System.Security.Cryptography.MD5.Create().ComputeHash(once), md5.a(once));
        }
    }
}
