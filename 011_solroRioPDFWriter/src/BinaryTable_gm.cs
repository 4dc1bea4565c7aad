/*
 * Holds a font table as an opaque byte block: ReadTable_gm loads Entry_gm.Length_gm bytes,
 * InitializeTable_gm copies another binary table's bytes, and WriteTable_gm emits them unchanged.
 * A failed read sets a skip flag, so copies and writes of that table then carry no data.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class BinaryTable_gm : Table_gm {

		private byte[] _data_pm;
		private string _name_pm;
		private bool _skipTable_pm;

		internal BinaryTable_gm(TTFFile_gm ttfFile_pm, string name_pm) : base(ttfFile_pm) {
			_name_pm = name_pm;
			_skipTable_pm = false;
		}

		internal byte[] Data_gm {
			get {
				return _data_pm;
			}
		}

		internal override int Length_gm {
			get {
				return _data_pm.Length;
			}
		}

		internal string Name_gm {
			get {
				return _name_pm;
			}
		}

        protected internal override string ID_gm {
            get {
                return _name_pm;
            }
        }

        protected override void InitializeTable_gm(Table_gm binarytable_pm, InitializeData_gm iniData_pm) {
			BinaryTable_gm sourceTable = binarytable_pm as BinaryTable_gm;
			_skipTable_pm = sourceTable._skipTable_pm;
			// A skipped source leaves this table's data unset, so this table writes nothing
			// either.
			if (!_skipTable_pm) {
				_name_pm = sourceTable.Name_gm;
				// A fresh array keeps this table from sharing the source table's buffer.
				_data_pm = new byte[sourceTable.Data_gm.Length];
				sourceTable.Data_gm.CopyTo(_data_pm, 0);
			}
		}

		protected override void ReadTable_gm(InputBuffer_gm stream_pm) {
			try {
				_data_pm = stream_pm.ReadBytes_gm(Entry_gm.Length_gm);
			}
			catch {
				_skipTable_pm = true;
			}
		}

		protected override void WriteTable_gm(OutputBuffer_gm stream_pm) {
			if (!_skipTable_pm) {
				stream_pm.WriteBytes_gm(_data_pm);
			}
		}
	}
}
