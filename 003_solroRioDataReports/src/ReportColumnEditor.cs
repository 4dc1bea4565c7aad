/*
 * Drop-down property editor that lists column or field names from the data source of the report
 * being designed. EditValue gets the editor service and designer host through the edited control's
 * site, takes the host's root component as the report and asks PopulateValues for names. It fills
 * a ListBox with them and shows it as a drop-down, which closes on mouse-down. Whenever no names
 * are found, or a service or the report is missing, the original value comes back unchanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Data;
using System.Data.Common;
using solroRio.DataReports;

namespace solroRio.DataReports
{
	public class ReportColumnEditor : System.Drawing.Design.UITypeEditor
	{
		/// <summary>
		/// Set only while EditValue runs and cleared in finally, so OnMouseDown acts only while a
		/// drop-down is open.
		/// </summary>
		private IWindowsFormsEditorService service = null;
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if(context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.DropDown;
			}
			
			return base.GetEditStyle (context);
		}

	
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			
			// An Instance of another type throws InvalidCastException here, before the try.
			obtaDexControl control = context == null ? null : (obtaDexControl)context.Instance;
			

			if(context != null  && context.Instance != null && provider != null)
			{
				ListBox listBox = new ListBox();			
				listBox.MouseDown += new MouseEventHandler(this.OnMouseDown);
				listBox.BorderStyle = BorderStyle.None;

				try
				{
					service = (IWindowsFormsEditorService )provider.GetService(typeof(IWindowsFormsEditorService));
					// The control must be sited; a null Site throws, and only finally runs.
					IDesignerHost host = (IDesignerHost)control.Site.GetService( typeof(IDesignerHost) );

					if(service == null || host == null)
					{
						return value;
					}

					// A root component of another type throws InvalidCastException.
					jaldeRel report = (jaldeRel)host.RootComponent;

					if(report == null)
					{
						return value;
					}

					string[] values = PopulateValues(report);
					
					if(values == null)
					{
						return value;
					}

					Populate(listBox, values);
				
				    // Preselects the current value; a value that is not in the list leaves nothing
				    // selected.
				    listBox.SelectedItem = value;
					// DropDownControl blocks until the drop-down closes.
					service.DropDownControl(listBox);

                    // Closing without a selection keeps the original value.
                    if (listBox.SelectedItem != null)
					    return listBox.SelectedItem;
                    else
                        return value;
				}
				finally
				{
					listBox.Dispose();
					listBox = null;
					service = null;
				}
			}

			return value;
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			
			if(service != null)
			{
				service.CloseDropDown();
			}

		}

		private void Populate(ListBox listBox, string[] values)
		{

			if(values == null || values.Length == 0)
			{
				return;
			}

			listBox.Items.Clear();

			for(int i = 0; i < values.Length; i++)
			{			 
				listBox.Items.Add(values[i]);
			}
		}


		/// <summary>
		/// The first matching DataSource type wins, and a DataSet contributes only its first table.
		/// DataAdapter is used only when DataSource is null, and only for its schema. An
		/// unrecognised type or any exception gives null.
		/// </summary>
		private string[] PopulateValues(jaldeRel model)
		{
			try
			{
				if(model.DataSource != null)
				{
					if(model.DataSource is DataSet)
					{
						DataSet ds = (DataSet)model.DataSource;
						if(ds.Tables.Count > 0)
						{
							return PopulateFromDataColumnCollection(ds.Tables[0].Columns);
						}
					}
					else if(model.DataSource is DataTable)
					{
						return PopulateFromDataColumnCollection(((DataTable)model.DataSource).Columns);
					}
					else if(model.DataSource is DataView)
					{				
						DataView dataView = (DataView)model.DataSource;
						return PopulateFromDataColumnCollection(dataView.Table.Columns);
					}
					else if(model.DataSource is IDataReader)
					{
						// Reads field names with GetName without reading any rows.
						return PopulateFromIDataReader((IDataReader)model.DataSource);
					}
					else if(model.DataSource is IListDataSource)
					{
						return PopulateFromDataFieldSchemaList(((IListDataSource)model.DataSource).DataFieldSchemaList);
					}
					else if(model.DataSource is XmlDataSource)
					{
						return PopulateFromDataFieldSchemaList(((XmlDataSource)model.DataSource).DataFieldSchemaList);
					}
					else if(model.DataSource is ExternalDataSource)
					{
						return PopulateFromDataFieldSchemaList(((ExternalDataSource)model.DataSource).DataFieldSchemaList);
					}
				}
				else if(model.DataAdapter != null)
				{
					DataAdapter da = model.DataAdapter;
					DataSet ds = new DataSet();
					da.FillSchema(ds, SchemaType.Mapped);
					if(ds.Tables.Count > 0)
					{
						return PopulateFromDataColumnCollection(ds.Tables[0].Columns);
					}
				}
				else
				{
					return null;
				}
			}
			catch{}

			return null;
		}

		/// <summary>
		/// Null or empty input returns null rather than an empty array, which makes EditValue keep
		/// the current value.
		/// </summary>
		private string[] PopulateFromDataColumnCollection(DataColumnCollection columns)
		{		
			if(columns != null && columns.Count  > 0)
			{				
				int nSize = columns.Count;			
				string[] values = new string[nSize];
				for(int i = 0; i < nSize; i++)
				{
					values[i] = columns[i].ColumnName;				
				}
				return  values;
			}

			return null;
		}

		private string[] PopulateFromDataFieldSchemaList(DataFieldSchemaList fields)
		{		
			if(fields != null && fields.Count  > 0)
			{				
				int nSize = fields.Count;			
				string[] values = new string[nSize];
				for(int i = 0; i < nSize; i++)
				{
					values[i] = fields[i].DataFieldName;				
				}
				return  values;
			}

			return null;
		}

		private string[] PopulateFromIDataReader(IDataReader reader)
		{		
			if(reader != null && reader.FieldCount  > 0)
			{				
				int nSize = reader.FieldCount;			
				string[] values = new string[nSize];
				for(int i = 0; i < nSize; i++)
				{
					values[i] = reader.GetName(i);				
				}
				return  values;
			}

			return null;
		}


	}
}
