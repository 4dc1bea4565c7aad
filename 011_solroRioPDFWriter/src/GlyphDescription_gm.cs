/*
 * Keeps one glyph's raw bytes, read with a given size and written back unchanged.
 */
namespace solroRio.PDFWriter
{
	internal class GlyphDescription_gm {

		private byte[] _data_pm;

		internal GlyphDescription_gm() {
		}

		internal byte[] Data_gm {
			get {
				return _data_pm;
			}
		}

		internal virtual void Read_gm(InputBuffer_gm stream_pm, int size_pm) {
			_data_pm = stream_pm.ReadBytes_gm(size_pm);
		}

		internal void Write_gm(OutputBuffer_gm stream_pm) {
			stream_pm.WriteBytes_gm(_data_pm);
		}
	}
}
