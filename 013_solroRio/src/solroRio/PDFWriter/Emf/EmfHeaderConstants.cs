/*
 * Holds named constants only: five bitmap version labels, pen styles numbered 0 to 4 and clip
 * kinds numbered 0 to 5; because the class is abstract with a protected constructor, instances can
 * exist only through subclasses.
 */
namespace solroRio.PDFWriter.Emf
{
	internal abstract class EmfHeaderConstants
	{
		internal const string Bmp2xVersion = "BMP v. 2.x";
		internal const string Bmp3xVersion = "BMP v. 3.x";
		internal const string Bmp3xNtVersion = "BMP v. 3.x NT";
		internal const string Bmp4xVersion = "BMP v. 4.x";
		internal const string Bmp5xVersion = "BMP v. 5.x";
		internal const int PenSolid = 0;
		internal const int PenDash = 1;
		internal const int PenDot = 2;
		internal const int PenDashDot = 3;
		internal const int PenDashDotDot = 4;
		internal const int ClipNone = 0;
		internal const int ClipRect = 1;
		internal const int ClipEllipse = 2;
		internal const int ClipRoundRect = 3;
		internal const int ClipPath = 4;
		internal const int ClipUnknown = 5;
		protected EmfHeaderConstants()
		{
		}
	}
}
