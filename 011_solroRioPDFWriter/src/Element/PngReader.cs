/*
 * Reads a PNG from a seekable stream and turns it into what a PDF image object needs, without
 * decoding any pixels. LoadPng creates a reader, calls Load, and copies the reader's public fields
 * onto a new ImageXObject. Load first runs CheckData, which checks the signature and the IHDR
 * chunk and leaves the stream at the next chunk. It then walks the chunks in file order,
 * concatenating IDAT bytes as still-compressed data and turning PLTE, tRNS, gAMA, cHRM, sRGB, iCCP
 * and pHYs into colour space, mask, intent and resolution entries. Gamma and chromaticity state
 * gathered from earlier chunks is read by GetColor when the colour space text is built.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

namespace solroRio.PDFWriter.Element
{
    internal class PngReader
    {
        /// <summary>
        /// The fixed eight-byte PNG file signature, compared byte by byte against the stream's
        /// first bytes by CheckSignature and CheckData.
        /// </summary>
        static private int[] mySignature = new int[] { 137, 80, 78, 71, 13, 10, 26, 10 };
        /// <summary>
        /// Chunk type tags held as the big-endian 32-bit value of their four letters, so they
        /// compare directly with the ReadAsInt result that follows each chunk length.
        /// </summary>
        private const int CHUNK_IHDR = 0x49484452;
        private const int CHUNK_PLTE = 0x504C5445;
        private const int CHUNK_IDAT = 0x49444154;
        private const int CHUNK_IEND = 0x49454E44;
        private const int CHUNK_CHRM = 0x6348524D;
        private const int CHUNK_GAMA = 0x67414D41;
        private const int CHUNK_ICCP = 0x69434350;
        private const int CHUNK_SBIT = 0x73424954;
        private const int CHUNK_SRGB = 0x73524742;
        private const int CHUNK_BKGD = 0x624B4744;
        private const int CHUNK_HIST = 0x68495354;
        private const int CHUNK_TRNS = 0x74524E53;
        private const int CHUNK_PHYS = 0x70485973;
        private const int CHUNK_SPLT = 0x73504C54;
        private const int CHUNK_TIME = 0x74494D45;
        private const int CHUNK_ITXT = 0x69545874;
        private const int CHUNK_TEXT = 0x74455874;
        private const int CHUNK_ZTXT = 0x7A545874;
        /// <summary>
        /// Colour type codes from IHDR; bit value 2 marks colour samples and 4 an alpha channel,
        /// which GetColor, the Colors entry and the alpha checks test with bit masks.
        /// </summary>
        private const int IMAGETYPE_GREY = 0;
        private const int IMAGETYPE_TRUECOLOUR = 2;
        private const int IMAGETYPE_INDEXED = 3;
        private const int IMAGETYPE_GREY_ALPHA = 4;
        private const int IMAGETYPE_TRUECOLOUR_ALPHA = 6;
        /// <summary>
        /// Rendering intent names indexed by the single byte of an sRGB chunk; a byte outside 0 to
        /// 3 leaves myIntent empty, so no /Intent entry is written.
        /// </summary>
        static private String[] myRenderIntents = new String[] { "Perceptual", "RelativeColorimetric", "Saturation", "AbsoluteColorimetric" };

        /// <summary>
        /// The stream being parsed; Load assigns it and every Read helper uses it, so those helpers
        /// only work after Load has set it.
        /// </summary>
        Stream myStream;
        int myBitDepth;
        int myColorType;
        int myCompressionMethod;
        int myFilterMethod;
        int myInterlaceMethod;

        /// <summary>
        /// Set once a PLTE chunk is read for an indexed image; from then on GetColor returns a
        /// device space instead of a calibrated one.
        /// </summary>
        bool myHasPalette;

        /// <summary>
        /// Chromaticity x and y of the white point and of the red, green and blue primaries, filled
        /// from cHRM or by SetWhiteColorSet and used by GetColor to build the CalRGB matrix.
        /// </summary>
        float myNumX_W, myNumY_W;
        float myNumX_R, myNumY_R;
        float myNumX_G, myNumY_G;
        float myNumX_B, myNumY_B;

        /// <summary>
        /// True only when all eight chromaticities are usable; GetColor divides by the y values, so
        /// any value within 0.0001 of zero keeps this false.
        /// </summary>
        bool myIsColorSetDefined;

        /// <summary>
        /// 1.0 means no gamma was seen; GetColor treats that, together with no chromaticities, as a
        /// plain device colour space.
        /// </summary>
        private float myGamma = 1.0f;
        /// <summary>
        /// Stays empty unless an sRGB chunk names a known intent; an empty value suppresses the
        /// /Intent entry.
        /// </summary>
        private string myIntent = "";
        private int myTrns = -1;
        private int myTrnsRed = -1;
        private int myTrnsGreen = -1;

        /// <summary>
        /// PNG Properties
        /// </summary>

        internal Dictionary<string, object> Parameters = new Dictionary<string, object>();
        /// <summary>
        /// Stays null unless an iCCP chunk inflates and parses; a bad profile is swallowed and also
        /// leaves null.
        /// </summary>
        internal PdfICCProfile IccProfile = null;

        /// <summary>
        /// Outputs filled by Load and copied one to one onto the ImageXObject by LoadPng; they are
        /// meaningful only while isValid is still true.
        /// </summary>
        internal int ComponentCount;
        internal float AspectRatio;
        internal int DpiX;
        internal int DpiY;
        internal bool IsDecoded;
        internal int BitsPerComponent;
        internal byte[] ImageData;
        internal int Width;
        internal int Height;
        /// <summary>
        /// Cleared by Load or CheckData on any rejected header, short chunk or thrown exception;
        /// LoadPng returns null when it is false.
        /// </summary>
        internal bool isValid = true;

        //----------------------------------------------------------------

        /// <summary>
        /// Convert to Big/Little endian
        /// </summary>
        static private bool myIsLittleEndian = BitConverter.IsLittleEndian;

        //------------------------- creator

        internal PngReader()
        {

        }

        /// <summary>
        /// Returns null when the stream is null, unreadable or unseekable, when Load marks the data
        /// invalid, or when anything throws. Otherwise the returned object carries the PNG's
        /// still-compressed data and its PDF parameters. When disposeStream is true the stream is
        /// closed on every path that enters the try, success included.
        /// </summary>
        internal static ImageXObject LoadPng(int id, int ln, DocumentBase doc, bool compress, PDFImage img, int intent, ref Stream stream, bool disposeStream)
        {
            ImageXObject info = null;
            PngReader obj = new PngReader();

            if (stream == null || !stream.CanRead || !stream.CanSeek)
                return info;

            // Load also rewinds, but starting at 0 here keeps the result independent of where a
            // caller left the stream.
            stream.Position = 0;
            try
            {
                {
                    obj.Load(ref stream, disposeStream);
                    if (!obj.isValid)
                        return null;
                    // The data is handed over as Flate because the IDAT bytes are kept as the
                    // original zlib stream rather than inflated.
                    info = new ImageXObject(id, ln, doc, compress, img, intent, TFilterType.Flate);

                    // Parameters is a reference type, so the image object shares the reader's
                    // dictionary rather than getting a copy of it.
                    info.Parameters = obj.Parameters;
                    info.IccProfile = obj.IccProfile;

                    info.Counter = obj.ComponentCount;
                    info.Scale = obj.AspectRatio;
                    info.DpiX = obj.DpiX;
                    info.DpiY = obj.DpiY;
                    info.IsCompressed = obj.IsDecoded;
                    info.BitDepth = obj.BitsPerComponent;
                    info.RawData = obj.ImageData;
                    info.Width = obj.Width;
                    info.Height = obj.Height;

                }
            }
            catch
            {
                // Any exception from Load or the ImageXObject constructor becomes a null result
                // rather than propagating.
                info = null;
            }
            finally
            {
                if (disposeStream && stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
            return info;
        }

        //------------------------- load image
        private void Load(ref Stream stream, bool disposeStream)
        {
            // Resetting isValid lets the same instance load again; every later check only ever
            // clears it.
            isValid = true;
            if (stream == null || !stream.CanRead || !stream.CanSeek)
            {
                isValid = false;
                return;
            }
            myStream = stream;
            myStream.Position = 0;

            // CheckData consumes the signature and the whole IHDR chunk including its CRC, so the
            // loop below starts exactly at the next chunk's length field.
            CheckData();
            if (!isValid)
            {
                // On a bad header the stream is released here, because the try/finally that would
                // otherwise close it has not been entered.
                if (disposeStream)
                {
                    myStream = null;
                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                }
                return;
            }


            // Chunk bodies are copied through this 4096-byte buffer; IDAT bodies accumulate in
            // data in file order, forming one continuous compressed stream.
            byte[] buffer = new byte[4096];
            MemoryStream data = new MemoryStream();
            try
            {
                int len;
                int bytesRead;
                bool done = false;
                int bytesToRead = 0;

                // Each pass reads a chunk's length and type, lets the matching case consume
                // exactly that many body bytes, then skips the 4-byte CRC. A case that reads more
                // or fewer bytes would misalign every following chunk.
                while (!done)
                {
                    len = ReadAsInt();
                    int type = ReadAsInt();

                    switch (type)
                    {
                        // Only indexed images turn the palette into a colour space; for any other
                        // colour type the palette is skipped whole.
                        case CHUNK_PLTE:
                            if (myColorType == IMAGETYPE_INDEXED)
                            {
                                bytesRead = 0;
                                int paletteLength = len;
                                MemoryStreamWriter palette = new MemoryStreamWriter();
                                while (len > 0)
                                {
                                    bytesRead = myStream.Read(buffer, 0, Math.Min(len, buffer.Length));
                                    if (bytesRead <= 0)
                                    {
                                        done = true;
                                        isValid = false;
                                        break;
                                    }
                                    palette.WriteBytesWithLength(buffer, bytesRead);
                                    len -= bytesRead;
                                }
                                // The base space is computed before myHasPalette is set, so gAMA,
                                // cHRM or sRGB chunks seen earlier can still make it calibrated.
                                // With a 768-byte palette, maxIndex is 768 / 3 - 1 = 255, the
                                // highest index a pixel may use, and the palette bytes go in as
                                // hex.
                                string baseColor = GetColor();
                                int maxIndex = paletteLength / 3 - 1;
                                Parameters[PDFImage.ColorSpaceKey] = ImageXObject.MakeStringArray(baseColor, maxIndex.ToString(), PdfNumberFormat.FormatHex(palette.Buffer, (int)palette.Position));
                                myHasPalette = true;
                            }
                            else
                            {
                                Helper.SkipBytes(ref myStream, len);
                            }
                            break;
                        // A read that returns nothing before len reaches zero means the file is
                        // truncated, which ends the loop and rejects the image.
                        case CHUNK_IDAT:
                            {
                                bytesRead = 0;
                                while (len > 0)
                                {
                                    bytesToRead = Math.Min(len, buffer.Length);
                                    bytesRead = myStream.Read(buffer, 0, bytesToRead);
                                    if (bytesRead <= 0)
                                    {
                                        done = true;
                                        isValid = false;
                                        break;
                                    }
                                    data.Write(buffer, 0, bytesRead);
                                    len -= bytesRead;
                                }
                            }
                            break;
                        // IEND stops the loop before its CRC is skipped, so nothing after it is
                        // read.
                        case CHUNK_IEND:
                            done = true;
                            break;
                        case CHUNK_CHRM:
                            {
                                // cHRM stores each chromaticity as an integer times 100000, so
                                // 31270 becomes 0.3127.
                                myNumX_W = ReadAsInt() / 100000f;
                                myNumY_W = ReadAsInt() / 100000f;
                                myNumX_R = ReadAsInt() / 100000f;
                                myNumY_R = ReadAsInt() / 100000f;
                                myNumX_G = ReadAsInt() / 100000f;
                                myNumY_G = ReadAsInt() / 100000f;
                                myNumX_B = ReadAsInt() / 100000f;
                                myNumY_B = ReadAsInt() / 100000f;
                                // Whichever comes last of cHRM, sRGB, or a gAMA read before any
                                // chromaticities decides the primaries, since each writes all
                                // eight values.
                                myIsColorSetDefined = !(Math.Abs(myNumX_W) < 0.0001f || Math.Abs(myNumY_W) < 0.0001f || Math.Abs(myNumX_R) < 0.0001f || Math.Abs(myNumY_R) < 0.0001f || Math.Abs(myNumX_G) < 0.0001f || Math.Abs(myNumY_G) < 0.0001f || Math.Abs(myNumX_B) < 0.0001f || Math.Abs(myNumY_B) < 0.0001f);
                            }
                            break;
                        case CHUNK_GAMA:
                            {
                                // gAMA holds the encoding gamma times 100000; its reciprocal is
                                // the decoding gamma written to the PDF, so 45455 gives 100000 /
                                // 45455 ≈ 2.2. A zero value is ignored to avoid dividing by it,
                                // and without prior chromaticities the default primaries are
                                // filled in so a CalRGB matrix can still be built.
                                int gammaValue = ReadAsInt();
                                if (gammaValue != 0)
                                {
                                    myGamma = 100000f / gammaValue;
                                    if (!myIsColorSetDefined)
                                        SetWhiteColorSet();
                                }
                            }
                            break;
                        case CHUNK_ICCP:
                            {
                                byte[] profile;
                                int nameIndex = 0;
                                // The profile name is a zero-terminated string of at most 80
                                // bytes; each non-zero byte read here is taken off len.
                                while (80 > nameIndex++ && myStream.ReadByte() != 0)
                                {
                                    --len;
                                }
                                // These two decrements account for the name's terminating zero and
                                // for the compression method byte read next, leaving len as the
                                // size of the compressed profile.
                                --len;
                                myStream.ReadByte();
                                --len;
                                // A negative size, or one larger than what remains in the stream,
                                // rejects the image instead of allocating a buffer from a corrupt
                                // length.
                                if (len < 0 || len > myStream.Length - myStream.Position)
                                {
                                    done = true;
                                    isValid = false;
                                    break;
                                }
                                profile = new byte[len];
                                int index = 0;
                                int read;
                                while (len > 0)
                                {
                                    read = myStream.Read(profile, index, len);
                                    if (read <= 0)
                                    {
                                        done = true;
                                        isValid = false;
                                        break;
                                    }
                                    index += read;
                                    len -= read;
                                }
                                // Inflate and profile parsing failures are not fatal: the image
                                // still loads, just without an ICC profile.
                                try
                                {
                                    if (profile.Length > 0)
                                        IccProfile = PdfICCProfile.GetNew(Helper.Inflate(profile, true));
                                }
                                catch
                                {
                                    // invalid icc profile
                                    IccProfile = null;
                                }
                            }
                            break;
                        case CHUNK_SRGB:
                            {
                                // sRGB sets gamma to a fixed 2.2 and installs the standard sRGB
                                // chromaticities, overriding any gAMA and cHRM values read
                                // earlier.
                                int intentIndex = myStream.ReadByte();
                                if (intentIndex >= 0 && intentIndex < myRenderIntents.Length)
                                    myIntent = myRenderIntents[intentIndex];
                                myGamma = 2.2f;
                                SetWhiteColorSet();
                            }
                            break;
                        case CHUNK_TRNS:
                            {
                                // For images without alpha, tRNS becomes a PDF colour-key mask:
                                // pixels whose samples fall inside each [min max] pair are not
                                // painted. Each case takes what it reads off len, so the remainder
                                // can be skipped below.
                                switch (myColorType)
                                {
                                    case IMAGETYPE_GREY:
                                        if (len >= 2)
                                        {
                                            len -= 2;
                                            int bit = ReadAsShort();
                                            if (myBitDepth == 16)
                                            {
                                                myTrns = bit;
                                            }
                                            else
                                            {
                                                // For a grey sample of 3 the mask is "[3 3]",
                                                // marking exactly that grey level transparent.
                                                Parameters[PDFImage.MaskKey] = "[" + bit + " " + bit + "]";
                                            }
                                        }
                                        break;
                                    case IMAGETYPE_TRUECOLOUR:
                                        if (len >= 6)
                                        {
                                            len -= 6;
                                            int bit1 = ReadAsShort();
                                            int bit2 = ReadAsShort();
                                            int bit3 = ReadAsShort();
                                            if (myBitDepth == 16)
                                            {
                                                myTrns = bit1;
                                                myTrnsRed = bit2;
                                                myTrnsGreen = bit3;
                                            }
                                            else
                                            {
                                                // Red, green and blue each get an equal min and max,
                                                // e.g. "[255 255 0 0 0 0]" for pure red.
                                                Parameters[PDFImage.MaskKey] = "[" + bit1 + " " + bit1 + " " + bit2 + " " + bit2 + " " + bit3 + " " + bit3 + "]";
                                            }
                                        }
                                        break;
                                    // For indexed images tRNS lists one alpha byte per palette
                                    // entry. Only fully opaque (255) and fully transparent (0)
                                    // entries can be expressed as a colour key, and a single [i i]
                                    // range holds only one transparent entry.
                                    case IMAGETYPE_INDEXED:
                                        int colorCount = 0;
                                        int currentPos = 0;
                                        bool unSupportedBit = false;
                                        bool unSupportedBitDepth = false;
                                        int currentBit;
                                        int position = 0;
                                        while (len > 0)
                                        {
                                            currentBit = (myStream.ReadByte() & 0xff);
                                            --len;
                                            // Alpha bytes 255, 0, 255 leave colorCount at 1 and
                                            // currentPos at 1, which produces the mask "[1 1]"; a
                                            // partial alpha such as 128 stops the scan at once.
                                            if (currentBit == 0)
                                            {
                                                ++colorCount;
                                                currentPos = position;
                                            }
                                            else if (currentBit != 255)
                                            {
                                                unSupportedBit = true;
                                                break;
                                            }
                                            ++position;
                                        }
                                        if ((myColorType & 4) != 0)
                                        {
                                            unSupportedBit = true;
                                        }
                                        // More than one transparent palette entry cannot be
                                        // expressed as one range, so it rejects the image just as
                                        // a partial alpha does.
                                        unSupportedBitDepth = !unSupportedBit && (colorCount > 1 || myTrns >= 0);
                                        if (unSupportedBit | unSupportedBitDepth)
                                        {
                                            isValid = false;
                                            done = true;
                                        }
                                        else if (colorCount == 1)
                                        {
                                            Parameters[PDFImage.MaskKey] = "[" + currentPos + " " + currentPos + "]";
                                        }
                                        break;
                                }
                                // Bytes not consumed above, such as a too-short grey or colour
                                // entry or alpha bytes left after an early stop, are skipped to
                                // keep the CRC aligned.
                                if (len > 0)
                                    Helper.SkipBytes(ref myStream, len);
                            }
                            break;
                        // pHYs holds pixels per unit for x and y plus a unit byte; this case reads
                        // all nine body bytes itself.
                        case CHUNK_PHYS:
                            int dpi_x = ReadAsInt();
                            int dpi_y = ReadAsInt();
                            switch (myStream.ReadByte())
                            {
                                case 1:
                                    // Unit 1 is the metre, so pixels per metre times 0.0254 gives
                                    // dots per inch, rounded: 3780 px/m gives 96.012 + 0.5,
                                    // truncated to 96.
                                    DpiX = (int)(dpi_x * 0.0254f + 0.5);
                                    DpiY = (int)(dpi_y * 0.0254f + 0.5);
                                    break;
                                default:

                                    // With any other unit only the ratio means anything; a zero y
                                    // value leaves AspectRatio unset rather than dividing by zero.
                                    if (dpi_y != 0)
                                        AspectRatio = (float)dpi_x / (float)dpi_y;

                                    break;
                            }
                            break;
                        // Every other chunk, such as tEXt, tIME or hIST, is skipped by its length.
                        default:
                            Helper.SkipBytes(ref myStream, len);
                            break;
                    }
                    // After IEND done is already true, and after an error the stream position no
                    // longer matters.
                    if (!done)
                        Helper.SkipBytes(ref myStream, 4);
                }

                if (!isValid)
                { return; }

                // Samples per pixel for each colour type; an indexed image has a single index
                // sample that its palette expands to colour.
                switch (myColorType)
                {
                    case IMAGETYPE_GREY:
                        ComponentCount = 1;
                        break;
                    case IMAGETYPE_TRUECOLOUR:
                        ComponentCount = 3;
                        break;
                    case IMAGETYPE_INDEXED:
                        ComponentCount = 1;
                        break;
                    case IMAGETYPE_GREY_ALPHA:
                        ComponentCount = 2;
                        break;
                    case IMAGETYPE_TRUECOLOUR_ALPHA:
                        ComponentCount = 4;
                        break;
                }

                if ((myColorType & 4) != 0)
                    ComponentCount--;

                BitsPerComponent = myBitDepth;
                if (myBitDepth == 16)
                    BitsPerComponent = 8;
                // ImageData is copied out before finally can dispose the MemoryStream.
                ImageData = data.ToArray();

                IsDecoded = true;

                // Predictor 15 tells the PDF Flate filter that the data carries PNG per-row filter
                // bytes, so the raw IDAT stream is embedded unchanged. Colors is 1 for indexed and
                // grey types and 3 when bit 2 marks colour: type 2 gives 3, type 3 gives 1.
                Parameters[PDFImage.DecodeParmsKey] = String.Format("<< /{0} {1} /{2} {3} /{4} {5} /{6} {7} >>", PdfKey.BitsPerComponent, myBitDepth, PdfKey.Predictor, 15, PdfKey.Columns, Width, PdfKey.Colors, (myColorType == IMAGETYPE_INDEXED || (myColorType & 2) == 0) ? 1 : 3);

                // An indexed image already has its palette colour space from PLTE; every other
                // type gets GetColor's result here, after all chunks, so gAMA, cHRM and sRGB
                // anywhere before IEND count.
                if (!Parameters.ContainsKey(PDFImage.ColorSpaceKey) || Parameters[PDFImage.ColorSpaceKey] == null)
                    Parameters[PDFImage.ColorSpaceKey] = GetColor();

                // Intent names are written as PDF names, e.g. /Perceptual.
                if (!Helper.IsNullOrEmpty(myIntent))
                    Parameters[PdfKey.Intent] = "/" + myIntent;

                return;
            }
            catch
            {
                // Exceptions here typically come from the Read helpers running past the end of the
                // stream; they mark the image invalid instead of escaping.
                isValid = false;
                return;
            }
            finally
            {

                // The stream and the collected data are closed only when the caller hands over
                // ownership; on success ImageData has already been copied out.
                if (disposeStream)
                {
                    myStream = null;
                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                    if (data != null)
                    {
                        data.Close();
                        data.Dispose();
                    }
                }

            }
        }

        //------------------------- private methods

        internal static bool CheckSignature(ref Stream stream, bool seek)
        {
            // Static check usable before any reader exists. With seek true the stream is rewound
            // first and, on a match, rewound again so parsing can start at byte 0; on a mismatch
            // it returns at once with the position just past the differing byte. With seek false
            // it reads from wherever the stream is.
            if (seek)
                stream.Seek(0, SeekOrigin.Begin);

            for (int i = 0; i < mySignature.Length; i++)
            {
                if (mySignature[i] != stream.ReadByte())
                {
                    return false;
                }
            }
            if (seek)
                stream.Seek(0, SeekOrigin.Begin);
            return true;

        }

        /// <summary>
        /// Validates the signature and IHDR and stores the dimensions and format bytes. IHDR must
        /// be the first chunk and exactly 13 bytes long, with five single-byte fields after the two
        /// 4-byte dimensions.
        /// </summary>
        private void CheckData()
        {
            int i;
            for (i = 0; i < mySignature.Length; i++)
            {
                if (mySignature[i] != myStream.ReadByte())
                {
                    isValid = false;
                    return;
                }
            }
            if (ReadAsInt() != 13)
            {
                isValid = false;
                return;
            }
            if (ReadAsInt() != CHUNK_IHDR)
            {
                isValid = false;
                return;
            }
            Width = ReadAsInt();
            Height = ReadAsInt();
            myBitDepth = myStream.ReadByte() & 0xff;
            myColorType = myStream.ReadByte() & 0xff;
            myCompressionMethod = myStream.ReadByte() & 0xff;
            myFilterMethod = myStream.ReadByte() & 0xff;
            myInterlaceMethod = myStream.ReadByte() & 0xff;
            // Interlaced, 16-bit and alpha-channel images (colour types 4 and 6) are refused, so
            // together with the checks below Load only sees non-interlaced images of depth 1, 2, 4
            // or 8 without alpha.
            if (myInterlaceMethod == 1 || myBitDepth == 16 || (myColorType & 4) != 0)
            {
                isValid = false;
                return;
            }
            // Skips the IHDR CRC, so the stream stops at the next chunk's length field.
            Helper.SkipBytes(ref myStream, 4);

            if (Width == 0)
            {
                isValid = false;
                return;
            }
            if (Height == 0)
            {
                isValid = false;
                return;
            }

            // Only PNG's bit depths and colour types are accepted; compression and filter method
            // must both be 0, the only methods PNG defines.
            if (myBitDepth != 1 && myBitDepth != 2 && myBitDepth != 4 && myBitDepth != 8 && myBitDepth != 16)
            {
                isValid = false;
                return;
            }
            if (myColorType != 0 && myColorType != 2 && myColorType != 3 && myColorType != 4 && myColorType != 6)
            {
                isValid = false;
                return;
            }
            if (myCompressionMethod != 0)
            {
                isValid = false;
                return;
            }
            if (myFilterMethod != 0)
            {
                isValid = false;
                return;
            }
            if ((myInterlaceMethod != 0) && (myInterlaceMethod != 1))
            {
                isValid = false;
                return;
            }
        }

        /// <summary>
        /// Reads a 4-byte big-endian integer as PNG stores it; throws when fewer than 4 bytes
        /// remain, which Load's catch turns into an invalid image.
        /// </summary>
        private int ReadAsInt()
        {
            if (myStream.Position < 0 || myStream.Position > myStream.Length - 4)
            {
                throw (new Exception("Error in reading PNG File"));
            }
            // On a little-endian host the first byte is the most significant: bytes 00 00 00 0D
            // yield 13.
            if (myIsLittleEndian)
                return ((myStream.ReadByte() << 24) + (myStream.ReadByte() << 16) + (myStream.ReadByte() << 8) + myStream.ReadByte());
            else
                return ((myStream.ReadByte()) + (myStream.ReadByte() << 8) + (myStream.ReadByte() << 16) + (myStream.ReadByte() << 24));
        }

        /// <summary>
        /// Two-byte big-endian read for tRNS samples; bytes 01 00 give 256, and fewer than 2
        /// remaining bytes throw.
        /// </summary>
        private int ReadAsShort()
        {
            if (myStream.Position < 0 || myStream.Position > myStream.Length - 2)
            {
                throw (new Exception("Error in reading PNG File"));
            }
            if (myIsLittleEndian)
                return ((myStream.ReadByte() << 8) + myStream.ReadByte());
            else
                return ((myStream.ReadByte()) + (myStream.ReadByte() << 8));
        }

        /// <summary>
        /// Reads len bytes and maps each byte straight to one char, with the same end-of-stream
        /// check as the other readers.
        /// </summary>
        private string ReadAsString(int len)
        {
            if (myStream.Position < 0 || myStream.Position > myStream.Length - len)
            {
                throw (new Exception("Error in reading PNG File"));
            }

            StringBuilder stringBuider = new StringBuilder();
            for (int i = 0; i < len; i++)
            {
                stringBuider.Append((char)myStream.ReadByte());
            }
            return stringBuider.ToString();
        }

        /// <summary>
        /// Builds the PDF colour space text from the colour type, gamma and chromaticities. Palette
        /// images, and images with neither gamma nor chromaticities, get /DeviceGray or /DeviceRGB
        /// chosen by colour bit 2. Otherwise grey with a gamma other than 1 becomes CalGray and
        /// colour becomes CalRGB.
        /// </summary>
        private string GetColor()
        {
            if (myHasPalette || (myGamma == 1.0f && !myIsColorSetDefined))
            {
                if ((myColorType & 2) == 0)
                    return "/DeviceGray";
                else
                    return "/DeviceRGB";
            }
            if ((myColorType & 2) == 0)
            {
                if (myGamma == 1.0f)
                    return "/DeviceGray";
                return "[/CalGray << /WhitePoint [1 1 1] /Gamma " + myGamma.ToString(CultureInfo.InvariantCulture) + ">>]";
            }
            else
            {
                // Without chromaticities CalRGB keeps a unit white point and no matrix; the gamma
                // is repeated once per channel.
                string Xw = @"/WhitePoint [1 1 1]";
                string g = @"";
                string r = @"";
                if (myGamma != 1.0f)
                    g = "/Gamma [" + PdfNumberFormat.Format(myGamma, false) + " " + PdfNumberFormat.Format(myGamma, false) + " " + PdfNumberFormat.Format(myGamma, false) + "]";

                if (myIsColorSetDefined)
                {
                    // Converts xy chromaticities to XYZ with the white luminance fixed at 1. XA is
                    // the shared denominator; XB, XE and XH are the Y values of red, green and
                    // blue, and each primary's X and Z follow as Y·x/y and Y·(1−x−y)/y, e.g. XD =
                    // XB·((1−x_R)/y_R − 1).
                    float XA = myNumY_W * ((myNumX_G - myNumX_B) * myNumY_R - (myNumX_R - myNumX_B) * myNumY_G + (myNumX_R - myNumX_G) * myNumY_B);
                    float XB = myNumY_R * (((myNumX_G - myNumX_B) * myNumY_W - (myNumX_W - myNumX_B) * myNumY_G + (myNumX_W - myNumX_G) * myNumY_B) / XA);
                    float XC = XB * (myNumX_R / myNumY_R);
                    float XD = XB * ((1.0f - myNumX_R) / myNumY_R - 1.0f);
                    float XE = -myNumY_G * (((myNumX_R - myNumX_B) * myNumY_W - (myNumX_W - myNumX_B) * myNumY_R + (myNumX_W - myNumX_R) * myNumY_B) / XA);
                    float XF = XE * (myNumX_G / myNumY_G);
                    float XG = XE * ((1.0f - myNumX_G) / myNumY_G - 1.0f);
                    float XH = myNumY_B * (((myNumX_R - myNumX_G) * myNumY_W - (myNumX_W - myNumX_G) * myNumY_R + (myNumX_W - myNumX_R) * myNumY_G) / XA);
                    float XI = XH * (myNumX_B / myNumY_B);
                    float XJ = XH * ((1.0f - myNumX_B) / myNumY_B - 1.0f);
                    // The white point's X and Z are the sums over the three primaries, with Y
                    // written as 1.
                    float XW = XC + XF + XI;
                    float YW = 1;
                    float ZW = XD + XG + XJ;
                    Xw = @"/WhitePoint [" + PdfNumberFormat.Format(XW, false) + " " + PdfNumberFormat.Format(YW, false) + " " + PdfNumberFormat.Format(ZW, false) + "]";
                    // The Matrix lists X, Y, Z for red, then green, then blue, the order PDF
                    // expects for CalRGB.
                    r = @"/Matrix [" + PdfNumberFormat.Format(XC, false) + " " + PdfNumberFormat.Format(XB, false) + " " + PdfNumberFormat.Format(XD, false) + " " + PdfNumberFormat.Format(XF, false) + " " + PdfNumberFormat.Format(XE, false) + " " + PdfNumberFormat.Format(XG, false) + " " + PdfNumberFormat.Format(XI, false) + " " + PdfNumberFormat.Format(XH, false) + " " + PdfNumberFormat.Format(XJ, false) + "]";

                }
                return "[/CalRGB <<" + Xw + " " + g + " " + r + ">>]";
            }
        }

        /// <summary>
        /// Fills the chromaticities with the sRGB primaries and D65 white point and marks them
        /// defined, so GetColor builds a CalRGB matrix even without a cHRM chunk.
        /// </summary>
        private void SetWhiteColorSet()
        {
            myNumX_W = 0.3127f;
            myNumY_W = 0.329f;
            myNumX_R = 0.64f;
            myNumY_R = 0.33f;
            myNumX_G = 0.3f;
            myNumY_G = 0.6f;
            myNumX_B = 0.15f;
            myNumY_B = 0.06f;
            myIsColorSetDefined = true;
        }
    }
}
