<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head>
	<title>Rich-text editor upload</title>
	<script type="text/javascript">
		// Opens the upload dialog: files go to ~/uploads/; Close calls rteUploaded, Cancel rteCancelled.
		function rteOpenUpload() {
			var url = "Upload.aspx?FilePath=" + encodeURIComponent("~/uploads/")
				+ "&onUpload=opener.rteUploaded&onCancel=opener.rteCancelled"
				+ "&ClientFolder=" + encodeURIComponent("~/RichTextEditor_Client/")
				+ "&CultureName=" + encodeURIComponent(navigator.language || "en");
			window.open(url, "rteUpload", "width=420,height=200");
		}
		function rteUploaded(url, dialog) {
			var item = document.createElement("li");
			var link = document.createElement("a");
			link.href = url;
			link.appendChild(document.createTextNode(url));
			item.appendChild(link);
			document.getElementById("files").appendChild(item);
			dialog.close();
		}
		function rteCancelled(dialog) {
			dialog.close();
		}
	</script>
</head>
<body>
	<button type="button" onclick="rteOpenUpload()">Upload a file...</button>
	<p>Uploaded files:</p>
	<ul id="files"></ul>
</body>
</html>
