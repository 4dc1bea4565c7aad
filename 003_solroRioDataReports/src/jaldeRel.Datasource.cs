/*
 * Reads report rows from an IListDataSource, one list element per row. LoadSchema builds fields
 * from the source's schema. MoveNext sets the current element and fills each list-bound field by
 * resolving its dotted name through reflection on that element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;


namespace solroRio.DataReports
{
	#region DataSourceEnumerator

	internal class ListDataReader : DataReaderBase
	{
		private object mCurrent;
		private IListDataSource mIListSource;

		internal ListDataReader(jaldeRel rpt, ReportContext listener, IListDataSource source) : base(rpt, listener)
		{
			this.mIListSource = source;
			this.mCurrent = null;
		}
		/// <summary>
		/// Adds one field to the shared Fields collection for each schema entry, using its name and
		/// type code.
		/// </summary>
		internal override void LoadSchema()
		{
			DataFieldSchemaList
				schemas = this.mIListSource.DataFieldSchemaList;
			for(int i = 0 ; i < schemas.Count ; i++)
			{
				DataFieldSchema
					schema = schemas[i];
				this.Fields.Add(schema.DataFieldName, -1, schema.TypeCode, true);
			}
		}
		/// <summary>
		/// For "A.B.C" the loop resolves A on the current element, then B on A, stops once depth
		/// reaches 2, and the final call reads C from A.B; any null link along the way gives null.
		/// </summary>
		internal object ResolvePath(string key)
		{
			object
				ret;
			int
				depth;
			string
				last;
			string[]
				parts = key.Split(new char[1]{'.'});
			if(parts.Length == 1)
			{
				return _enumeratetype(null, parts[0], -1);
			}
			// name structure is like, property1.property2.property3
			ret = null;
			depth = 0;
			// walk down the sub properties to the owner of the last one
			for(int i = 0 ; i < parts.Length ; i++)
			{
				ret = _enumeratetype(ret, parts[i], -1);
				if(ret == null)
					return null;
				depth++;
				if(ret != null && depth == parts.Length - 1)
					break;
			}
			last = parts[parts.Length - 1];
			if(last == null)
				return null;
			if(ret == null)
				return null;
			return _enumeratetype(ret, last, -1);
		}
		/// <summary>
		/// With index -1 the property is matched by exact, case-sensitive name; otherwise by its
		/// position in GetProperties. A getter that throws, including an indexed property, gives
		/// null. With no current row, the result is always null.
		/// </summary>
		private object _enumeratetype(object caller, string name, int index)
		{
			if(this.mCurrent != null)
			{
				object
					obj = null,
					ret = null;
				if(caller == null)
				{
					obj = this.mCurrent;
				}
				else
				{
					obj = caller;
				}
				System.Reflection.PropertyInfo[]
					method = obj.GetType().GetProperties();
				System.Reflection.PropertyInfo
					mthd = null;

				for(int i = 0, il = method.Length ; i < il ; i++)
				{
					mthd = method[i];
					if(mthd == null)
						return null;
					try
					{
						if(index == -1)
						{
							if(mthd.Name == name)
							{
								return mthd.GetValue(obj, null);
							}
							continue;
						}
						else if(index == i)
						{
							ret = mthd.GetValue(obj, null);
						}
						else
						{
							continue;
						}
					}
					catch(System.Reflection.TargetParameterCountException)
					{
						ret = null;
					}
					catch(Exception)
					{
						ret = null;
					}
					return ret;
				}
			}
			return null;
		}
		internal override void MoveNext()
		{
			IList
				datasrc = this.mIListSource.List;
			if(this.Reversed == false)
			{
				if(RowIndex +1 < datasrc.Count)
				{
					RowIndex++;
					// mCurrent must be set before the field loop, because ResolvePath reads the
					// property values from it.
					this.mCurrent = datasrc[RowIndex];

					foreach(obtaDexField field in this.Fields)
					{
						field.ReInitializeObject();
						if(field.IsListObject == true)
							field.FieldValue = this.ResolvePath(field.Name);
					}

					Report.ResetProductionMembers();

					if(base.Context.NoisyMode == true)
					{
						object[]
							args = new object[2]{ Report , new EventArgs() };
						base.Context.OnMessageEvent("Report", Methods.DataFetch, args);
					}
					base.MoveNext();
				}
				else // EOF
				{
					// With Count 3 the index goes 0, 1, 2; at 2 the test 3 < 3 fails, so EOF is
					// set and RowIndex stays 2.
					Report.EOF = true;
				}
			}
			else
			{
				// Undoes the step back made by IsReversed without fetching, so the field values
				// already loaded stay in place.
				this.Reversed = false;
				RowIndex++;
			}
		}
	}


	#endregion
}
