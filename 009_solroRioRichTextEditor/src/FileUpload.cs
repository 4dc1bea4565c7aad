using System;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using System.Diagnostics;



namespace solroRio.RichTextEditor
{
	/// <summary>
	/// Summary description for FileUpload.
	/// </summary>
	[
	ToolboxData("<{0}:FileUpload runat=server></{0}:FileUpload>"),
	DefaultProperty("FileSize"),
	ToolboxItem(false)
	]
	public class FileUpload: WebControl, INamingContainer
	{
		#region "variables"

		private bool _postback;
		private HtmlInputFile _inputFile;
		private Label _MsgBox;
		private Button _Upload;
		private HtmlButton _cancel;
		private HtmlButton _close;
		private HtmlInputHidden _filename;
		private HtmlInputHidden _filepath;
		private HtmlInputHidden _oncancel;
		private HtmlInputHidden _onupload;
		private HtmlInputHidden _clientfolder;
		private HtmlInputHidden _cultureName;
		private HtmlInputHidden _CultureSetting;
		private RteLocalizer _LangRes;
		private static readonly object OnUploadEvent;
		#endregion

		static FileUpload()
		{
			OnUploadEvent= new object();
		}

		public FileUpload():base()
		{
			_postback=false;
		}

		#region "Public properties"
		
		/// <summary>
		/// Gets or sets allowed file size to upload
		/// </summary>
		[Bindable(true), 
		DefaultValue(100000),
		Category("Data")]
		public int FileSize
		{
			get
			{
				object o=ViewState["FileSize"];
				return (o == null)? 100000: (int)o;
			}
			set
			{
				ViewState["FileSize"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the folder (virtual path) that uploaded files are kept inside; the FilePath the dialog is given must lie in it
		/// </summary>
		[Bindable(true), 
		DefaultValue("~/uploads/"),
		Category("Data")]
		public string UploadFolder
		{
			get
			{
				object o=ViewState["UploadFolder"];
				return (o == null)? "~/uploads/": (string)o;
			}
			set
			{
				ViewState["UploadFolder"] = value;
			}
		}
		#endregion

		#region "Public events"
		
		/// <summary>
		/// This event occurs when Upload button is clicked
		/// </summary>
		public event UploadHandler OnUpload
		{
			add
			{
				Events.AddHandler(OnUploadEvent, value);
			}
			remove
			{
				Events.RemoveHandler(OnUploadEvent, value);
			}
		}
		#endregion
		
		#region "Protected methods"
		
		/// <summary>
		/// Creates child controls
		/// </summary>
		protected override void CreateChildControls()
		{
			_inputFile = new HtmlInputFile();
			_inputFile.ID = "InputFile";
			_inputFile.Attributes.Add("class","rteInputFile");
			_inputFile.EnableViewState = false;
			Controls.Add(_inputFile);

			_MsgBox = new Label();
			_MsgBox.ID = "MsgBox";
			_MsgBox.CssClass = "rteDlgcontrols";
			Controls.Add(_MsgBox);

			_Upload = new Button();
			_Upload.ID="cbUpload";
			_Upload.CssClass="rteDlgButtons";
			_Upload.EnableViewState = false;
			_Upload.Click+=new EventHandler(Upload_Click);
			Controls.Add(_Upload);

			_cancel = new HtmlButton();
			_cancel.ID="cbCancel";
			_cancel.Attributes.Add("class","rteDlgButtons");
			_cancel.EnableViewState = false;
			Controls.Add(_cancel);

			_close = new HtmlButton();
			_close.ID="cbClose";
			_close.Attributes.Add("class","rteDlgButtons");
			_close.EnableViewState = false;
			Controls.Add(_close);

			_filename = new HtmlInputHidden();
			_filename.ID="fileName";
			Controls.Add(_filename);

			_filepath = new HtmlInputHidden();
			_filepath.ID="filePath";
			Controls.Add(_filepath);

			_oncancel = new HtmlInputHidden();
			_oncancel.ID="onCancel";
			Controls.Add(_oncancel);

			_onupload = new HtmlInputHidden();
			_onupload.ID="onUpload";
			Controls.Add(_onupload);

			_clientfolder = new HtmlInputHidden();
			_clientfolder.ID="ClientFolder";
			Controls.Add(_clientfolder);

			_cultureName = new HtmlInputHidden();
			_cultureName.ID="CultureName";
			Controls.Add(_cultureName);

			_CultureSetting = new HtmlInputHidden();
			_CultureSetting.ID="CultureSetting";
			Controls.Add(_CultureSetting);

			base.CreateChildControls ();
		}

		/// <summary>
		/// Occurs when control is about to load, sets variables
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			EnsureChildControls();
			
			//Gets all of the path components sent back from the server
			String TempStr = Page.Request.Params["FilePath"];
			if (TempStr != null)
			{
				_filepath.Value = TempStr;
			}

			TempStr = Page.Request.Params["onUpload"];
			if (TempStr != null)
			{
				_onupload.Value = TempStr;
			}

			TempStr = Page.Request.Params["onCancel"];
			if (TempStr != null)
			{
				_oncancel.Value = TempStr;
			}

			TempStr = Page.Request.Params["ClientFolder"];
			if (TempStr != null)
			{
				_clientfolder.Value = TempStr;
			}
			else
			{
				_clientfolder.Value = _clientfolder.Value;
			}

			TempStr = Page.Request.Params["CultureName"];
			if (TempStr != null)
			{
				_cultureName.Value = TempStr;
			}
			else
			{
				_cultureName.Value = Thread.CurrentThread.CurrentCulture.Name;
			}
			TempStr = Page.Request.Params["CultureSetting"];
			if (TempStr != null)
			{
				_CultureSetting.Value = TempStr;
			}
			else
			{
				_CultureSetting.Value = _CultureSetting.Value;
			}
			
			string culturename =_cultureName.Value;
			string clientfolder=UploadPaths.ExtractClientFolder(_clientfolder.Value);
			if(this._LangRes==null)
				this._LangRes=new RteLocalizer(this.Context, clientfolder, culturename,_CultureSetting.Value);

			_MsgBox.Text=this._LangRes.getString("SelectFile", "Select file to upload");
			_Upload.Text=this._LangRes.getString("Upload", null);
			_cancel.InnerText=this._LangRes.getString("Cancel", null);
			_close.InnerText=this._LangRes.getString("Close", null);


			base.OnLoad (e);
		}

		/// <summary>
		///  Occurs before control is rendered; sets styles, actions and scripts
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			string TempStr= Editor.getuploadstyle("uploadstyle.html");
			if (TempStr != null)
			{
				Page.RegisterClientScriptBlock("uploadstyle",TempStr);
			}

			_cancel.Attributes.Add("onclick", string.Format("{0}(window)",_oncancel.Value));

			_close.Attributes.Add("onclick",string.Format("{0}('{1}',window)",_onupload.Value, _filename.Value.Replace("\\","/")));

			_Upload.Attributes .Add("onclick",string.Format("if (document.getElementById('{0}').value.length<1) return false; else document.getElementById('{0}').value='Please Wait...'",_inputFile.ClientID));
			base.OnPreRender (e);
		}

		/// <summary>
		/// Renders the control; Calls if the control upload complete; Otherwise renders upload strings.
		/// </summary>
		/// <param name="output"></param>
		protected override void Render(HtmlTextWriter output)
		{
			//Renders the GUI


			output.Write("<table align=center width=100% height=100px style=\"background-color: threedface; border-color:white; border-width:2px; border-style:outset; padding:4px; filter:progid:DXImageTransform.Microsoft.Shadow(color='#888888', Direction=135, Strength=3); font-size: 8pt;\">");
			output.Write("<tr>");
			output.Write("<td align=center>");

			
			
			
			//Here it renders the controls.
			//when OK Button is clicked it will call the function from the client script.

			if (_postback)
			{
				_MsgBox.Text=RteLocalizer.SafeGetString(this._LangRes, "UploadCompleted", "File Upload Completed");
				_MsgBox.RenderControl(output);
				output.Write("</td>");
				output.Write("</tr>");
				output.Write("<tr>");
				output.Write("<td align=center>");
				_close.RenderControl(output);
				output.Write("</td>");
				output.Write("</tr>");

			}
			else
			{
				_inputFile.RenderControl(output);
				output.Write("</td>");
				output.Write("</tr>");
				output.Write("<tr>");
				output.Write("<td align=center>");
				_MsgBox.RenderControl(output);
				output.Write("</td>");
				output.Write("</tr>");
				output.Write("<tr>");
				output.Write("<td align=center>");
				_Upload.RenderControl(output);
				_cancel.RenderControl(output);
			}
			output.Write("</td>");
			output.Write("</tr>");
			output.Write("</table>");

			_filepath.RenderControl(output);            
			_filename.RenderControl(output);
			_oncancel.RenderControl(output);
			_onupload.RenderControl(output);
			_clientfolder.RenderControl(output);
			_cultureName.RenderControl(output);
			_CultureSetting.RenderControl(output);
		}
		#endregion
		
		#region "Private methods"

		private string UploadFile(HttpPostedFile file)
		{
			string name = Path.GetFileNameWithoutExtension(file.FileName);
			string ext  = Path.GetExtension(file.FileName);

			string checkExt = Path.GetExtension(file.FileName.TrimEnd('.', ' ')).ToLowerInvariant();
			string[] blocked = {".aspx",".asp",".ascx",".ashx",".asmx",".asax",".axd",".config",".cs",".vb",".svc",".soap",".rem",".cshtml",".vbhtml",".master",".php",".exe",".dll",".shtml",".shtm",".stm",".cer",".asa",".cdx",".idc",".htr",".bat",".cmd"};
			if(Array.IndexOf(blocked, checkExt) >= 0 || name.IndexOf(':') >= 0)
			{
				throw new InvalidOperationException("File type not allowed");
			}

			string path=base.MapPathSecure(_filepath.Value);
			string root=Path.GetFullPath(base.MapPathSecure(UploadFolder)).TrimEnd(Path.DirectorySeparatorChar)+Path.DirectorySeparatorChar;
			if(!(Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar)+Path.DirectorySeparatorChar).StartsWith(root, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("Folder not allowed");
			}

			if(!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			string fullname=Path.Combine(path, name + ext);

			int i=0;
			while(File.Exists(fullname))
			{
				i++;
				fullname=Path.Combine(path, string.Format("{0}{1}{2}",name, i, ext));
			}
			string tmpname =(i==0)?"":i.ToString();
			name=string.Format("{0}{1}{2}",name,tmpname,ext);


			//Sets _filename to path and name of the new file on the server
			_filename.Value=base.ResolveUrl(Path.Combine(_filepath.Value,name));

			return fullname;


		}
		#endregion
		
		#region "Event handlers"

		/// <summary>
		/// Saves the posted file when the Upload button is clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Upload_Click(object sender, EventArgs e)
		{
			HttpPostedFile inpFile = _inputFile.PostedFile;

			//A browser posts an empty, unnamed file when none is chosen
			if(inpFile != null && !string.IsNullOrEmpty(inpFile.FileName))
			{
				int imgLength=inpFile.ContentLength;

				// A file stream is required to write the file to the server:
				FileStream fs=null;

				//Verify if the file is to big:
				if(inpFile.ContentLength<=this.FileSize)
				{
					//Set up a buffer (byte array) to hold the stream of bytes
					byte[] img = new byte[checked((uint)imgLength)];

					try
					{
						//Read the file from the browser into the byte array
						inpFile.InputStream.Read(img, 0, imgLength);

						//Create a fileStrean object using the supplied name
						fs = new FileStream(UploadFile(inpFile), FileMode.Create);
						fs.Write(img,0,img.Length);
		
						_postback=true;
						_MsgBox.Text="";
					}
					catch(UnauthorizedAccessException)
					{
						_MsgBox.Text=string.Format("You need to give ASP.NET write permission to upload folder");
					}
					catch(Exception ex)
					{
						_MsgBox.Text="Upload error";
						System.Diagnostics.Trace.WriteLine(ex.Message);
					}
					finally
					{
						//Close the output file.
						if(fs!=null)
							fs.Close();
					}

					//Tells the handlers of OnUpload that the file has been saved
					UploadHandler handler=(UploadHandler)Events[OnUploadEvent];
					if(_postback && handler!=null)
						handler(this, EventArgs.Empty);
				}
				//The posted file exceeds the allowed size
				else
				{
					_MsgBox.Text="File is too big";
				}
			}
		}
		#endregion
		





	}
}
