<%@ Page Language="C#" ContentType="text/html; charset=utf-8" %>
<!DOCTYPE html>
<html>
<head>
	<title>Upload file</title>
</head>
<body>
	<!-- The opener gives FilePath, onUpload, onCancel, ClientFolder and CultureName in the query. -->
	<form id="Form1" runat="server">
		<rte:FileUpload ID="FileUpload1" runat="server" />
	</form>
</body>
</html>
