/*
 * Property grid editor that opens a modal list dialog for a string array and returns the edited
 * array only when the dialog closes with OK, otherwise the original value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace solroRio.DataReports
{
	public class UITypeEditorList:UITypeEditor
	{
		/// <summary>
		/// Static, so one assigned dialog is shared by every editor instance; while it is null,
		/// each edit creates a new frmUIListEditor.
		/// </summary>
		public static IListEditorDialog 		frmListEditor;
		
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle (context);
		}   

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value) 
		{
			if ( context == null || context.Instance == null || provider == null ) 
			{
				return value;
			}
			IListEditorDialog			frmDlg;
			string						propName;
			frmDlg = (frmListEditor == null)?(IListEditorDialog)(new frmUIListEditor()):frmListEditor;
			propName = (context.PropertyDescriptor != null)?context.PropertyDescriptor.Name:string.Empty ;
			frmDlg.Caption = "Data-Reports.NET - " + propName;
			// A value that is not a string array reaches the dialog as null.
			frmDlg.ListData = (value != null && value is string[])?(string[])value:null;
			if ( frmDlg.ShowDialogEx () == System.Windows.Forms.DialogResult.OK ) 
			{
				return frmDlg.ListData;
			}
			return value;
		}
	
	}
}
