using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Text;

namespace solroRio.BarcodeWriter.Web
{
    /// <summary>
    /// This class is used to handle requests for barcode images using HTTP GET. The barcode
    /// is built from the parameters passed in the query string and the rendered image is
    /// streamed back in the response.
    /// </summary>
    public class CacheDataHandler : IHttpHandler
    {
        // define string constants to represent the QueryString values which will be passed to the handler
        internal static readonly string HandlerFileName = "bcwCacheData.axd";
        /// <summary>
        /// Any URL built for this handler must use these same strings. A key the handler does not
        /// recognise is treated as absent, so that setting quietly keeps its default.
        /// </summary>
        internal static readonly string TypeKey = "p01";
        internal static readonly string DataKey = "p02";
        internal static readonly string CodeTextVisibleKey = "p05";
        internal static readonly string CodeTextSpaceKey = "p06";
        internal static readonly string CodeTextAsSymbolKey = "p07";
        internal static readonly string CodeTextFontKey = "p08";
        internal static readonly string CodeTextAlignmentKey = "p09";
        internal static readonly string CaptionTextKey = "p10";
        internal static readonly string CaptionSpaceKey = "p11";
        internal static readonly string CaptionAlignmentKey = "p12";
        internal static readonly string CaptionTypeKey = "p13";
        internal static readonly string CaptionFontKey = "p14";
        internal static readonly string TopMarginKey = "p15";
        internal static readonly string BottomMarginKey = "p16";
        internal static readonly string RightMarginKey = "p17";
        internal static readonly string LeftMarginKey = "p18";
        internal static readonly string BackColorKey = "p19";
        internal static readonly string ForeColorKey = "p20";
        internal static readonly string ImageQualityKey = "p21";
        internal static readonly string OrientationKey = "p22";
        internal static readonly string EnableCheckSumKey = "p23";
        internal static readonly string BarHeightKey = "p24";
        internal static readonly string ModuleKey = "p25";
        internal static readonly string UnitKey = "p26";
        internal static readonly string WideNarrowRatioKey = "p27";
        internal static readonly string StartStopPairKey = "p28";
        internal static readonly string CheckSumKey = "p29";
        internal static readonly string FNC1SubstituteKey = "p30";
        internal static readonly string CheckSumTypeKey = "p31";
        internal static readonly string UPCSupplementKey = "p32";
        internal static readonly string UPCSupplementTextKey = "p33";
        internal static readonly string SupplementLeftPadKey = "p34";
        internal static readonly string FormatKey = "p35";

        /// <summary>
        /// Handle an incoming HTTP GET event.
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            // create a place to store the image format for the output image
            ImageFormat iFormat = ImageFormat.Bmp;

            // build the image from the request parameters
            MemoryStream stream = GetImageData(context, out iFormat);

            // if an image is retrieved, then render it to the output stream
            if (stream != null && stream.Length > 0)
            {
                // Set the output content type
                context.Response.ContentType = GetImageMime(iFormat);
                // Write the image to the response output stream.
                stream.WriteTo(context.Response.OutputStream);
            }
        }


        /// <summary>
        /// Retrieves image data parameters from context and returns a Stream of the rendered barcode image.
        /// </summary>
        /// <param name="context">HttpContext containing the request query which holds the barcode parameters.</param>
        /// <param name="iFormat">Set to the image format of the rendered barcode stream.</param>
        /// <returns>Stream of bytes representing the rendered barcode image.</returns>
        static MemoryStream GetImageData(HttpContext context, out ImageFormat iFormat)
        {

            // holds the value of each query property
            string propValue = null;

            // create a place to store the image format for the output image
            iFormat = ImageFormat.Bmp;

            // Get the barcode type from the query data
            if (HasProperty(TypeKey, context, out propValue))
            {
                // parse the raw value of the BarcodeType to the appropriate enum
                BarCodeType bType = (BarCodeType)Enum.Parse(typeof(BarCodeType), propValue, true);

                // Stays null for any type without a case below. The method then returns null and
                // the response carries no image.
                BarcodeGraphics graphics = null;
                // Enum.Parse ignores case and throws on an unknown name. A number that names no
                // member still parses, matches no case and leaves graphics null.
                switch (bType)
                {
                    case BarCodeType.Codabar:
                        CodaBarGraphics codaBarGraphics = new CodaBarGraphics();

                        if (HasProperty(StartStopPairKey, context, out propValue))
                            codaBarGraphics.StartStopPair = (CodaBarStartStopPair)Enum.Parse(typeof(CodaBarStartStopPair), propValue, true);
                        // float.Parse reads the server's current culture, so "2.5" may fail or be
                        // misread where the decimal separator is a comma. Parse errors are not
                        // caught and fail the request.
                        if (HasProperty(WideNarrowRatioKey, context, out propValue))
                            codaBarGraphics.WideNarrowRatio = float.Parse(propValue);

                        graphics = codaBarGraphics;
                        break;
                    case BarCodeType.Code11:
                        Code11Graphics code11Graphics = new Code11Graphics();

                        if (HasProperty(CheckSumKey, context, out propValue))
                            code11Graphics.CheckSum = (Code11CheckSum)Enum.Parse(typeof(Code11CheckSum), propValue, true);

                        graphics = code11Graphics;
                        break;
                    case BarCodeType.Code128:
                        graphics = new Code128Graphics();
                        break;
                    case BarCodeType.Code39:
                        Code39Graphics code39Graphics = new Code39Graphics();

                        if (HasProperty(WideNarrowRatioKey, context, out propValue))
                            code39Graphics.WideNarrowRatio = float.Parse(propValue);

                        graphics = code39Graphics;
                        break;
                    case BarCodeType.Code39Extended:
                        Code39ExtendedGraphics code39ExtGraphics = new Code39ExtendedGraphics();

                        if (HasProperty(WideNarrowRatioKey, context, out propValue))
                            code39ExtGraphics.WideNarrowRatio = float.Parse(propValue);

                        graphics = code39ExtGraphics;
                        break;
                    case BarCodeType.Code93:
                        graphics = new Code93Graphics();
                        break;
                    case BarCodeType.Code93Extended:
                        graphics = new Code93ExtendedGraphics();
                        break;
                    case BarCodeType.EAN128:
                        EAN128Graphics ean128Graphics = new EAN128Graphics();

                        // Free text arrives as base64-encoded UTF-16 through DecodeText, so any
                        // character survives the query string. A malformed value throws.
                        if (HasProperty(FNC1SubstituteKey, context, out propValue))
                            ean128Graphics.FNC1Substitute = DecodeText(propValue);

                        graphics = ean128Graphics;
                        break;
                    case BarCodeType.EAN13:
                        EAN13Graphics ean13Graphics = new EAN13Graphics();

                        if (HasProperty(SupplementLeftPadKey, context, out propValue))
                            ean13Graphics.SupplementLeftPad = float.Parse(propValue);

                        if (HasProperty(UPCSupplementKey, context, out propValue))
                            ean13Graphics.UPCSupplement = (UPCSupplement)Enum.Parse(typeof(UPCSupplement), propValue, true);

                        if (HasProperty(UPCSupplementTextKey, context, out propValue))
                            ean13Graphics.UPCSupplementText = DecodeText(propValue);

                        graphics = ean13Graphics;
                        break;
                    case BarCodeType.EAN8:
                        EAN8Graphics ean8Graphics = new EAN8Graphics();

                        if (HasProperty(SupplementLeftPadKey, context, out propValue))
                            ean8Graphics.SupplementLeftPad = float.Parse(propValue);

                        if (HasProperty(UPCSupplementKey, context, out propValue))
                            ean8Graphics.UPCSupplement = (UPCSupplement)Enum.Parse(typeof(UPCSupplement), propValue, true);

                        if (HasProperty(UPCSupplementTextKey, context, out propValue))
                            ean8Graphics.UPCSupplementText = DecodeText(propValue);

                        graphics = ean8Graphics;
                        break;
                    case BarCodeType.Industrial2of5:
                        Industrial2of5Graphics ind2of5Graphics = new Industrial2of5Graphics();

                        if (HasProperty(WideNarrowRatioKey, context, out propValue))
                            ind2of5Graphics.WideNarrowRatio = float.Parse(propValue);

                        graphics = ind2of5Graphics;
                        break;
                    case BarCodeType.Interleaved2of5:
                        Interleaved2of5Graphics int2of5Graphics = new Interleaved2of5Graphics();

                        if (HasProperty(WideNarrowRatioKey, context, out propValue))
                            int2of5Graphics.WideNarrowRatio = float.Parse(propValue);

                        graphics = int2of5Graphics;
                        break;
                    case BarCodeType.Matrix2of5:
                        graphics = new Matrix2of5Graphics();
                        break;
                    case BarCodeType.MSI:
                        MSIGraphics MSIGraphics = new MSIGraphics();

                        if (HasProperty(CheckSumTypeKey, context, out propValue))
                            MSIGraphics.CheckSumType = (MSICheckSum)Enum.Parse(typeof(MSICheckSum), propValue, true);

                        graphics = MSIGraphics;
                        break;
                    case BarCodeType.PostNet:
                        graphics = new PostNetGraphics();
                        break;
                    case BarCodeType.UPCA:
                        UPCAGraphics UPCAGraphics = new UPCAGraphics();

                        if (HasProperty(SupplementLeftPadKey, context, out propValue))
                            UPCAGraphics.SupplementLeftPad = float.Parse(propValue);

                        if (HasProperty(UPCSupplementKey, context, out propValue))
                            UPCAGraphics.UPCSupplement = (UPCSupplement)Enum.Parse(typeof(UPCSupplement), propValue, true);

                        if (HasProperty(UPCSupplementTextKey, context, out propValue))
                            UPCAGraphics.UPCSupplementText = DecodeText(propValue);

                        graphics = UPCAGraphics;
                        break;
                    case BarCodeType.UPCE:
                        UPCEGraphics UPCEGraphics = new UPCEGraphics();

                        if (HasProperty(SupplementLeftPadKey, context, out propValue))
                            UPCEGraphics.SupplementLeftPad = float.Parse(propValue);

                        if (HasProperty(UPCSupplementKey, context, out propValue))
                            UPCEGraphics.UPCSupplement = (UPCSupplement)Enum.Parse(typeof(UPCSupplement), propValue, true);

                        if (HasProperty(UPCSupplementTextKey, context, out propValue))
                            UPCEGraphics.UPCSupplementText = DecodeText(propValue);

                        graphics = UPCEGraphics;
                        break;
                }

                // Common settings apply only once a type was recognised. Each one is optional, and
                // an absent or blank key keeps the object's default.
                if (graphics != null)
                {
                    // Font and color strings must be in the text form these converters read, such
                    // as "Arial, 10pt" or "Red".
                    FontConverter fontConverter = new FontConverter();
                    ColorConverter colorConverter = new ColorConverter();
                    ImageFormatConverter imageFormatConverter = new ImageFormatConverter();

                    // populate all of the parameters into our barcode object
                    if (HasProperty(CodeTextVisibleKey, context, out propValue))
                        graphics.CodeTextVisible = bool.Parse(propValue);
                    if (HasProperty(CodeTextSpaceKey, context, out propValue))
                        graphics.CodeTextSpace = float.Parse(propValue);
                    if (HasProperty(CodeTextAsSymbolKey, context, out propValue))
                        graphics.CodeTextAsSymbol = bool.Parse(propValue);
                    if (HasProperty(CodeTextFontKey, context, out propValue))
                        graphics.CodeTextFont = (Font)fontConverter.ConvertFromString(propValue);
                    if (HasProperty(CodeTextAlignmentKey, context, out propValue))
                        graphics.CodeTextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), propValue, true);
                    if (HasProperty(CaptionTextKey, context, out propValue))
                        graphics.CaptionText = DecodeText(propValue);
                    if (HasProperty(CaptionSpaceKey, context, out propValue))
                        graphics.CaptionSpace = float.Parse(propValue);
                    if (HasProperty(CaptionAlignmentKey, context, out propValue))
                        graphics.CaptionAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), propValue, true);
                    if (HasProperty(CaptionTypeKey, context, out propValue))
                        graphics.CaptionType = (CaptionType)Enum.Parse(typeof(CaptionType), propValue, true);
                    if (HasProperty(CaptionFontKey, context, out propValue))
                        graphics.CaptionFont = (Font)fontConverter.ConvertFromString(propValue);
                    if (HasProperty(TopMarginKey, context, out propValue))
                        graphics.TopMargin = float.Parse(propValue);
                    if (HasProperty(BottomMarginKey, context, out propValue))
                        graphics.BottomMargin = float.Parse(propValue);
                    if (HasProperty(RightMarginKey, context, out propValue))
                        graphics.RightMargin = float.Parse(propValue);
                    if (HasProperty(LeftMarginKey, context, out propValue))
                        graphics.LeftMargin = float.Parse(propValue);
                    if (HasProperty(BackColorKey, context, out propValue))
                        graphics.BackColor = (Color)colorConverter.ConvertFromString(propValue);
                    if (HasProperty(ForeColorKey, context, out propValue))
                        graphics.ForeColor = (Color)colorConverter.ConvertFromString(propValue);
                    if (HasProperty(ImageQualityKey, context, out propValue))
                        graphics.ImageQuality = (ImageQuality)Enum.Parse(typeof(ImageQuality), propValue, true);
                    if (HasProperty(OrientationKey, context, out propValue))
                        graphics.Orientation = (Orientation)Enum.Parse(typeof(Orientation), propValue, true);
                    if (HasProperty(EnableCheckSumKey, context, out propValue))
                        graphics.EnableCheckSum = bool.Parse(propValue);
                    if (HasProperty(BarHeightKey, context, out propValue))
                        graphics.BarHeight = float.Parse(propValue);
                    if (HasProperty(ModuleKey, context, out propValue))
                        graphics.Module = float.Parse(propValue);
                    if (HasProperty(UnitKey, context, out propValue))
                        graphics.Unit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), propValue, true);

                    // retrieve the barcode data
                    string imageName = null;
                    // A missing or blank data value leaves imageName null. An empty stream is
                    // returned, so ProcessRequest writes nothing and the response has no image
                    // body.
                    if (HasProperty(DataKey, context, out propValue))
                        imageName = DecodeText(propValue);

                    // create a var to hold the generated image
                    MemoryStream stream = new MemoryStream();

                    // if data was supplied, render the barcode to the output stream
                    if (imageName != null)
                    {
                        // retrieve the image format and parse it to it's proper representation
                        if (HasProperty(FormatKey, context, out propValue))
                            iFormat = (ImageFormat)imageFormatConverter.ConvertFromString(propValue);

                        // make sure we got back a valid format
                        if ((
                                iFormat != ImageFormat.Bmp &&
                                iFormat != ImageFormat.Gif &&
                                iFormat != ImageFormat.Jpeg &&
                                iFormat != ImageFormat.Png &&
                                iFormat != ImageFormat.Tiff
                            ))
                        {
                            // Any other format the converter yields falls back to Bmp, which keeps
                            // iFormat within the five types GetImageMime maps. The format key is
                            // read only when data is present.
                            iFormat = ImageFormat.Bmp;
                        }

                        // The stream position after saving does not matter, because ProcessRequest
                        // uses MemoryStream.WriteTo, which copies the whole buffer.
                        graphics.SaveAsImage(stream, imageName, 96, 96, iFormat);
                    }

                    // Fonts parsed from the request are new objects created by this method, and
                    // they are disposed once the image is saved. The instance returned by
                    // GetDefaultFont is left undisposed.
                    Font font = graphics.CodeTextFont;
                    if (font != null && font != BarcodeGraphics.GetDefaultFont())
                        font.Dispose();

                    font = graphics.CaptionFont;
                    if (font != null && font != BarcodeGraphics.GetDefaultFont())
                        font.Dispose();

                    // flush the buffer
                    stream.Flush();

                    // return the stream a caller
                    return stream;
                }
            }
            
            // Reached when the type key is missing or blank, or when the type has no case above.
            // ProcessRequest then sets no content type and writes nothing.
            return null;
        }

        /// <summary>
        /// Determines if the QueryString of an HttpContext object has a property with the specified name.
        /// If found, the value of the property is returned as an out parameter.
        /// </summary>
        /// <param name="propName">The name of the QueryString property to check for.</param>
        /// <param name="context">The HttpContext of the request.</param>
        /// <param name="propValue">If the property is found, this out parameter is set to the value of the property that was found.</param>
        /// <returns>True if the HttpContext.Request.QueryString contained the property propName, otherwise false. This method also check for empty strings and whitespace.</returns>
        static bool HasProperty(string propName, HttpContext context, out string propValue)
        {
            // The HttpRequest indexer searches the query string, then form fields, cookies and
            // server variables. A posted value or cookie with one of these keys is therefore read
            // too.
            propValue = context.Request[propName];

            if(propValue != null)
            {
                if(propValue.Length > 0)
                {
                    // Empty or whitespace-only values count as absent, so the property keeps its
                    // default. propValue is null whenever false is returned.
                    if(propValue.Trim().Length > 0)
                        return true;
                }
            }

            propValue = null;
            return false;
        }

        /// <summary>
        /// Returns the MIME type of an image format based off the parameter.
        /// </summary>
        /// <param name="iFormat">The ImageFormat to retrieve the type for.</param>
        /// <returns>A string with the MIME type of the image format of the parameter.</returns>
        static string GetImageMime(ImageFormat iFormat)
        {
            // The mapping must cover every format GetImageData lets through. Anything else is
            // served as image/bmp.
            if (iFormat == ImageFormat.Gif)
                return "image/gif";

            if (iFormat == ImageFormat.Jpeg)
                return "image/jpg";

            if (iFormat == ImageFormat.Png)
                return "image/png";

            if (iFormat == ImageFormat.Tiff)
                return "image/tif";

            return "image/bmp";
        }


        /// <summary>
        /// Determines whether the IHttpHandler instance is reusable. (inherited from IHttpHandler)
        /// </summary>
        public bool IsReusable
        {
            // One instance may serve concurrent requests. That works because all request state
            // lives in locals and the keys are static readonly.
            get { return true; }
        }

        static internal string DecodeText(string input)
        {
            // Request[] has already URL-decoded the input, and the remaining base64 is read as
            // UTF-16 little-endian. For example, "QQA=" gives bytes 41 00, which decode to "A".
            // Malformed base64 throws FormatException, which is not caught.
            return Encoding.Unicode.GetString(Convert.FromBase64String(input));
        }

        /// <summary>
        /// This reverses DecodeText: "A" becomes bytes 41 00, then base64 "QQA=", then "QQA%3d"
        /// after URL encoding. The URL encoding also keeps '+' and '/' from being misread.
        /// </summary>
        static internal string EncodeText(string input)
        {
            // For the query string: Request[] undoes the URL encoding before DecodeText reads the base64.
            return HttpUtility.UrlEncode(Convert.ToBase64String(Encoding.Unicode.GetBytes(input)));
        }
    }
}
