/*
 * Modal property editor that shows a format dialog and returns its FormatString on OK, or the
 * original value otherwise. Setting the static frmOutputFormat field substitutes a dialog; while
 * it is null, each edit creates a new frmOutputFormat form.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace solroRio.DataReports
{
	public class UITypeEditorOutputFormat: System.Drawing.Design.UITypeEditor
	{
		public static IOutputFormatDialog frmOutputFormat = null;
		
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if(context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}

			return base.GetEditStyle (context);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if(context != null  && context.Instance != null && provider != null)
			{
				IOutputFormatDialog fm = frmOutputFormat == null ? new frmOutputFormat() as IOutputFormatDialog : frmOutputFormat;
			
				if(fm.ShowDialogEx() == System.Windows.Forms.DialogResult.OK)
				{
					return fm.FormatString;
				}
			}

			return value;
		}
	}
}
