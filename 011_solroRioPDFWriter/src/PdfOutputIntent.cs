/*
 * Builds a PDF output intent object and, when a profile is set, a second stream object that holds
 * the ICC profile. Write registers the intent and allocates the profile's object number once. It
 * then writes the intent dictionary, which refers to that number, and writes the profile stream
 * right after it. The stream is compressed when the document compresses and is encrypted under the
 * profile's own object number. The parameterless constructor supplies an sRGB profile that
 * CreateSRgbProfile assembles byte by byte from small tag builders and big-endian writers.
 */
using System;
using System.IO;
using System.Text;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// An output intent of the document (Document.OutputIntents, catalog /OutputIntents): the
    /// colour characteristics the document is meant for, with the ICC profile as
    /// /DestOutputProfile. PDF/A needs one (/S /GTS_PDFA1). The default is sRGB, from an ICC
    /// profile built here (sRGB primaries and tone curve, D50 adapted; see CreateSRgbProfile).
    /// </summary>
    public class PdfOutputIntent : PdfObject
    {
        private string subtype;
        private string outputConditionIdentifier;
        private string registryName;
        private string info;
        /// <summary>
        /// Raw ICC bytes; null means the intent gets no /DestOutputProfile entry and no stream is
        /// written.
        /// </summary>
        private byte[] profile;
        /// <summary>
        /// Written as /N of the profile stream (3 for the sRGB default).
        /// </summary>
        private int components;
        /// <summary>
        /// Object number of the profile stream; 0 means not yet allocated.
        /// </summary>
        private int profileNumber;

        /// <summary>
        /// The PDF/A output intent for sRGB.
        /// </summary>
        public PdfOutputIntent()
            : this(CreateSRgbProfile(), 3, "sRGB IEC61966-2.1", "sRGB IEC61966-2.1")
        {
        }

        /// <summary>
        /// A PDF/A output intent with the given ICC profile of components colour components.
        /// </summary>
        public PdfOutputIntent(byte[] iccProfile, int components, string outputConditionIdentifier, string info)
        {
            IsNew = true;
            this.profile = iccProfile;
            this.components = components;
            this.outputConditionIdentifier = outputConditionIdentifier;
            this.info = info;
            this.subtype = "GTS_PDFA1";
            this.registryName = "http://www.color.org";
        }

        /// <summary>
        /// /S: GTS_PDFA1 (PDF/A) or GTS_PDFX (PDF/X).
        /// </summary>
        public string Subtype
        {
            get { return subtype; }
            set { subtype = value; }
        }

        public string OutputConditionIdentifier
        {
            get { return outputConditionIdentifier; }
            set { outputConditionIdentifier = value; }
        }

        public string RegistryName
        {
            get { return registryName; }
            set { registryName = value; }
        }

        public string Info
        {
            get { return info; }
            set { info = value; }
        }

        public byte[] Profile
        {
            // Returns the stored array itself; there is no setter, so the profile is fixed at
            // construction.
            get { return profile; }
        }

        /// <summary>
        /// Writes the output intent dictionary and the ICC profile stream.
        /// </summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            Register(document);
            // The zero check keeps a repeated Write from allocating a second object for the same
            // profile.
            if (profile != null && profileNumber == 0)
            {
                profileNumber = document.AllocateObjectNumber();
            }
            PdfEncryption encryption = document.encryption;
            // Encryption IDs are set to the intent's own number here, so its text entries are
            // keyed to the intent, not to the profile.
            if (encryption != null)
                encryption.SetObjectIds(ObjectNumber, 0);
            document.SetObjectOffset(ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /OutputIntent");
            writer.WriteLine("/S /" + subtype);
            // A null or empty value leaves its key out entirely (see WriteText).
            WriteText(ref writer, "OutputConditionIdentifier", outputConditionIdentifier, encryption);
            WriteText(ref writer, "RegistryName", registryName, encryption);
            WriteText(ref writer, "Info", info, encryption);
            if (profile != null)
            {
                writer.WriteLine(string.Format("/DestOutputProfile {0} 0 R", profileNumber));
            }
            writer.WriteLine(">>");
            writer.WriteLine("endobj");

            if (profile != null)
            {
                byte[] content = profile;
                bool compressed = false;
                // Compression happens before encryption, so /Length counts the final bytes and a
                // reader decrypts before inflating.
                if (document.Compress)
                {
                    using (MemoryStream deflated = new MemoryStream())
                    {
                        ZDeflaterOutputStream zip = new ZDeflaterOutputStream(deflated, DocumentBase.CompressionLevel);
                        zip.Write(content, 0, content.Length);
                        // Finish is called before ToArray reads the memory stream, so the copied
                        // bytes hold the whole deflated output.
                        zip.Finish();
                        content = deflated.ToArray();
                    }
                    compressed = true;
                }
                if (encryption != null)
                {
                    // Switches the encryption IDs to the profile's object, so its bytes are keyed
                    // to that object rather than to the intent.
                    encryption.SetObjectIds(profileNumber, 0);
                    content = encryption.EncryptBytes(content, content.Length);
                }
                document.SetObjectOffset(profileNumber, (int)writer.Position);
                writer.WriteLine(string.Format("{0} 0 obj", profileNumber));
                // Example: a 3-component profile that compresses to 1200 bytes writes << /N 3
                // /Length 1200 /Filter /FlateDecode >>; without compression the filter part is an
                // empty string.
                writer.WriteLine(string.Format("<< /N {0} /Length {1}{2} >>", components, content.Length, compressed ? " /Filter /FlateDecode" : string.Empty));
                writer.WriteLine("stream");
                writer.WriteBytes(content);
                writer.WriteLine(string.Empty);
                writer.WriteLine("endstream");
                writer.WriteLine("endobj");
            }
            closed = true;
        }

        private static void WriteText(ref PdfStreamWriter writer, string key, string value, PdfEncryption encryption)
        {
            if (string.IsNullOrEmpty(value))
                return;
            writer.Write("/" + key + " ");
            PdfString.WriteString(ref writer, value, encryption);
            writer.WriteLine(string.Empty);
        }

        /// <summary>
        /// An ICC version 2.1 display profile for sRGB: the sRGB primaries adapted to D50 as
        /// colorants, the D50 white point and the sRGB tone curve (1024 samples) for each channel.
        /// </summary>
        internal static byte[] CreateSRgbProfile()
        {
            byte[] desc = DescriptionTag("sRGB IEC61966-2.1");
            byte[] cprt = TextTag("No copyright, use freely");
            byte[] wtpt = XyzTag(0.9642, 1.0, 0.8249);
            // Each colorant row sums to about the white point: X 0.4361 + 0.3851 + 0.1431 =
            // 0.9643, Y 0.2225 + 0.7169 + 0.0606 = 1.0.
            byte[] rXYZ = XyzTag(0.4361, 0.2225, 0.0139);
            byte[] gXYZ = XyzTag(0.3851, 0.7169, 0.0971);
            byte[] bXYZ = XyzTag(0.1431, 0.0606, 0.7141);
            byte[] trc = CurveTag();
            // The three TRC tags share one curve.
            string[] signatures = { "desc", "cprt", "wtpt", "rXYZ", "gXYZ", "bXYZ", "rTRC", "gTRC", "bTRC" };
            byte[][] tags = { desc, cprt, wtpt, rXYZ, gXYZ, bXYZ, trc, null, null };

            MemoryStream data = new MemoryStream();
            // The table holds a 4-byte count plus 12 bytes per tag (signature, offset, size): 4 +
            // 12 × 9 = 112, so the first tag starts at 128 + 112 = 240.
            int tableSize = 4 + 12 * signatures.Length;
            int[] offsets = new int[signatures.Length];
            int[] sizes = new int[signatures.Length];
            int position = 128 + tableSize;
            for (int i = 0; i < signatures.Length; i++)
            {
                // A null slot reuses the previous entry's offset and size, which is how the later
                // TRC entries point at the first one's data. Index 0 must never be null, because
                // this reads offsets[i - 1].
                if (tags[i] == null)
                {
                    offsets[i] = offsets[i - 1];
                    sizes[i] = sizes[i - 1];
                    continue;
                }
                offsets[i] = position;
                // Sizes are unpadded lengths; only position advances over padding. Example: the
                // desc tag is 108 bytes, so it sits at 240 and the next tag at 348.
                sizes[i] = tags[i].Length;
                data.Write(tags[i], 0, tags[i].Length);
                position += tags[i].Length;
                // Each tag starts on a 4-byte boundary; a 33-byte tag such as cprt gets 3 zero
                // bytes.
                while (position % 4 != 0)
                {
                    data.WriteByte(0);
                    position++;
                }
            }

            MemoryStream icc = new MemoryStream();
            // Header.
            WriteUInt32(icc, (uint)position);
            WriteAscii(icc, "\0\0\0\0");
            // Version 2.1.0: major byte 2, then minor and bugfix nibbles 1 and 0.
            WriteUInt32(icc, 0x02100000);
            WriteAscii(icc, "mntr");
            WriteAscii(icc, "RGB ");
            WriteAscii(icc, "XYZ ");
            // The creation date fields are constants, so every call builds identical profile
            // bytes.
            ushort[] date = { 2000, 1, 1, 0, 0, 0 };
            foreach (ushort part in date)
                WriteUInt16(icc, part);
            WriteAscii(icc, "acsp");
            icc.Write(new byte[16], 0, 16);      // platform, flags, manufacturer, model
            icc.Write(new byte[8], 0, 8);        // attributes
            WriteUInt32(icc, 0);                 // perceptual rendering intent
            WriteS15Fixed16(icc, 0.9642);        // D50 illuminant
            WriteS15Fixed16(icc, 1.0);
            WriteS15Fixed16(icc, 0.8249);
            // These 48 zero bytes bring the header to exactly 128 bytes, which the offsets
            // computed from 128 + tableSize assume.
            icc.Write(new byte[4 + 16 + 28], 0, 48); // creator, profile id, reserved
            // Tag table.
            WriteUInt32(icc, (uint)signatures.Length);
            for (int i = 0; i < signatures.Length; i++)
            {
                WriteAscii(icc, signatures[i]);
                WriteUInt32(icc, (uint)offsets[i]);
                WriteUInt32(icc, (uint)sizes[i]);
            }
            // The tag data follows the table directly, in the same order the offsets were
            // assigned.
            data.WriteTo(icc);
            return icc.ToArray();
        }

        /// <summary>
        /// Builds an ICC version 2 text description: type signature, a reserved zero, the ASCII
        /// count including the terminating zero, the text itself, then empty Unicode and ScriptCode
        /// parts. The 67 zero bytes fill the fixed ScriptCode field. For the 17-character sRGB
        /// name, the count is 18 and the tag is 108 bytes.
        /// </summary>
        private static byte[] DescriptionTag(string text)
        {
            MemoryStream tag = new MemoryStream();
            WriteAscii(tag, "desc");
            WriteUInt32(tag, 0);
            WriteUInt32(tag, (uint)(text.Length + 1));
            WriteAscii(tag, text + "\0");
            WriteUInt32(tag, 0);                 // Unicode language code
            WriteUInt32(tag, 0);                 // Unicode count
            WriteUInt16(tag, 0);                 // ScriptCode code
            tag.WriteByte(0);                    // ScriptCode count
            tag.Write(new byte[67], 0, 67);
            return tag.ToArray();
        }

        /// <summary>
        /// Type signature, reserved zero, then the zero-terminated ASCII text; there is no length
        /// field, so the size in the tag table bounds it.
        /// </summary>
        private static byte[] TextTag(string text)
        {
            MemoryStream tag = new MemoryStream();
            WriteAscii(tag, "text");
            WriteUInt32(tag, 0);
            WriteAscii(tag, text + "\0");
            return tag.ToArray();
        }

        /// <summary>
        /// Always 20 bytes: the type signature, a reserved zero and three s15Fixed16 numbers.
        /// </summary>
        private static byte[] XyzTag(double x, double y, double z)
        {
            MemoryStream tag = new MemoryStream();
            WriteAscii(tag, "XYZ ");
            WriteUInt32(tag, 0);
            WriteS15Fixed16(tag, x);
            WriteS15Fixed16(tag, y);
            WriteS15Fixed16(tag, z);
            return tag.ToArray();
        }

        private static byte[] CurveTag()
        {
            const int count = 1024;
            MemoryStream tag = new MemoryStream();
            WriteAscii(tag, "curv");
            WriteUInt32(tag, 0);
            WriteUInt32(tag, count);
            for (int i = 0; i < count; i++)
            {
                // Samples the sRGB decoding curve at 1024 evenly spaced inputs: linear below
                // 0.04045, a 2.4 power above. Example: i = 512 gives v ≈ 0.50049 and linear ≈
                // 0.2145, stored as about 14057; i = 1023 gives 65535.
                double v = i / (double)(count - 1);
                double linear = v <= 0.04045 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4);
                WriteUInt16(tag, (ushort)Math.Round(linear * 65535));
            }
            return tag.ToArray();
        }

        private static void WriteAscii(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void WriteUInt16(Stream stream, ushort value)
        {
            // Big-endian, most significant byte first, as ICC profiles store their numbers.
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        private static void WriteUInt32(Stream stream, uint value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        private static void WriteS15Fixed16(Stream stream, double value)
        {
            // The value is multiplied by 65536 and rounded; the int cast comes first so negatives
            // become two's complement. Example: 0.9642 × 65536 ≈ 63189.4, stored as 63189
            // (0x0000F6D5).
            WriteUInt32(stream, (uint)(int)Math.Round(value * 65536));
        }
    }
}
