/*
 * Gives design-time support for BarcodeWebControl. Initialize checks the component's type, keeps
 * it, and sets a 150px by 24px size when Width or Height is empty. GetDesignTimeHtml then draws a
 * button-styled box of that size showing the control's type name and site name, or error HTML if
 * building it throws. Width or Height changes refresh that preview.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Text;

using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using solroRio.BarcodeWriter;
using solroRio.BarcodeWriter.Web;

namespace solroRio.BarcodeWriter.Web
{
	/// <summary>
	/// <p>Provides design-time support for the <see cref="BarcodeWebControl"/>.</p>
	/// <para>BarcodeWebControl is a web control that renders a barcode.</para>
	/// <code lang="cs">
	/// // namespaces used:
	/// using solroRio.BarcodeWriter;
	/// using solroRio.BarcodeWriter.Web;
	/// </code>
	/// </summary>
	public class BarcodeWebControlDesigner : ControlDesigner
	{
		BarcodeWebControl m_BarcodeWeb;
		
		public BarcodeWebControlDesigner()
		{
		}

		/// <summary>
		/// Resizing changes Width or Height, which OnComponentChanged turns into a preview refresh.
		/// </summary>
		public override bool AllowResize
		{ get { return true; } }


		public override void Initialize(IComponent c)
		{
			base.Initialize(c);
			
			// base.Initialize has already run when this throws for a component of another type.
			if (!(c is BarcodeWebControl)) 
			{ throw new ArgumentException("WebViewerDesigner_InvalidControl", "component"); }
			else {
				m_BarcodeWeb = c as BarcodeWebControl;

				// Set the size if empty
				if (m_BarcodeWeb.Width.IsEmpty )
					m_BarcodeWeb.Width = new Unit("150px");
				if (m_BarcodeWeb.Height.IsEmpty)
					m_BarcodeWeb.Height = new Unit("24px");

			}
		}

		public override string GetDesignTimeHtml()
		{
			string strHtml = null;

			try 
			{
				// Get the base representation of the control
				StringBuilder builder = new StringBuilder();
				builder.Append("<div style=\"width: ").Append(m_BarcodeWeb.Width.ToString()).Append(";");
				builder.Append(" height: ").Append(m_BarcodeWeb.Height.ToString()).Append(";");
				builder.Append("font:messagebox;color:buttontext;background-color:buttonface;border: solid 1px;border-left-color:buttonhighlight;border-right-color:buttonshadow;border-top-color:buttonhighlight;border-bottom-color:buttonshadow");
				builder.Append("\">"); 
				// A null Site makes this throw, so the catch below shows error HTML instead.
				builder.AppendFormat("<table cellpadding=5 cellspacing=0 style=\"font:messagebox;color:buttontext;background-color:buttonface;\">\r\n" +
					"<tr><td><span style=\"font-weight:bold\">{0}</span> - {1}</td></tr>\r\n" +
					"</table>",
					m_BarcodeWeb.GetType().Name, m_BarcodeWeb.Site.Name);

				// Convert the representation to a string
				strHtml = builder.ToString();
			}
			catch (Exception e) 
			{ strHtml = GetErrorDesignTimeHtml(e); }
		
			return strHtml;
		}
		
		/// <summary>
		/// Shows the exception's full text in bold inside the standard placeholder.
		/// </summary>
		protected override string GetErrorDesignTimeHtml(Exception e)
		{ return CreatePlaceHolderDesignTimeHtml("<b>" + e.ToString() + "</b>"); }

		public override void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
		{
			IsDirty = true;
			
			// Member is null when the whole component changed; no case matches, so the control is
			// marked dirty but the preview is not refreshed.
			switch (ce.Member != null ? ce.Member.Name : null) 
			{
				case "Height":
				case "Width":
					UpdateDesignTimeHtml();
					break;				
		
			}

			base.OnComponentChanged(sender, ce);
		}
	}
}
