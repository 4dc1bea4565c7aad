/*
 * Hosts the web application's lifecycle handlers, all of which are empty, so application, session,
 * request and error events run with default behaviour. The only work done is creating a component
 * container when an instance is constructed.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

namespace Barcode
{
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// Container created by InitializeComponent; it starts null, and no code here adds
		/// components to it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Global()
		{
			InitializeComponent();
		}	
		
		protected void Application_Start(Object sender, EventArgs e)
		{

		}
 
		protected void Session_Start(Object sender, EventArgs e)
		{

		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_Error(Object sender, EventArgs e)
		{

		}

		protected void Session_End(Object sender, EventArgs e)
		{

		}

		protected void Application_End(Object sender, EventArgs e)
		{

		}
			 
		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
