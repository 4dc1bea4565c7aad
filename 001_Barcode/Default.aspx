<%@ Page Language="C#" AutoEventWireup="false" Inherits="DataReportWeb._Default" %>
<%@ Register TagPrefix="bcw" Namespace="solroRio.BarcodeWriter.Web" Assembly="solroRio.BarcodeWriter" %>
<!DOCTYPE html>
<html>
<head>
	<title>Barcode</title>
</head>
<body>
	<form id="Form1" runat="server">
		<table>
			<tr>
				<td><asp:Label id="lblBarcodeType" runat="server" Text="Barcode type" /></td>
				<td><asp:DropDownList id="listBarcodeType" runat="server" AutoPostBack="True" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCodeText" runat="server" Text="Code text" /></td>
				<td>
					<asp:TextBox id="tbxCodeText" runat="server" />
					<asp:Label id="lblCodeTextError" runat="server" Visible="False" ForeColor="Red" Text="The code text is not valid for this barcode type." />
				</td>
			</tr>
			<tr>
				<td colspan="2">
					<asp:Label id="lblNotes1" runat="server" /><br />
					<asp:Label id="lblNotes2" runat="server" />
				</td>
			</tr>
			<tr>
				<td>Code text visible</td>
				<td><asp:DropDownList id="listCodeTextVisible" runat="server" /></td>
			</tr>
			<tr>
				<td>Code text alignment</td>
				<td><asp:DropDownList id="listCodeTextAlignment" runat="server" /></td>
			</tr>
			<tr>
				<td>Orientation</td>
				<td><asp:DropDownList id="listOrientation" runat="server" /></td>
			</tr>
			<tr>
				<td>Caption text</td>
				<td><asp:TextBox id="tbxCaptionText" runat="server" /></td>
			</tr>
			<tr>
				<td>Caption alignment</td>
				<td><asp:DropDownList id="listCaptionAlignment" runat="server" /></td>
			</tr>
			<tr>
				<td>Caption type</td>
				<td><asp:DropDownList id="listCaptionType" runat="server" /></td>
			</tr>
			<tr>
				<td>UPC supplement</td>
				<td><asp:DropDownList id="listUPCSupplement" runat="server" /></td>
			</tr>
			<tr>
				<td>Supplement text</td>
				<td>
					<asp:TextBox id="tbxUPCSupplementText" runat="server" />
					<asp:Label id="lblSuppTextError" runat="server" Visible="False" ForeColor="Red" Text="The supplement text is not valid for this supplement." />
				</td>
			</tr>
			<tr>
				<td></td>
				<td><asp:Button id="cbGenerate" runat="server" Text="Generate" /></td>
			</tr>
		</table>
		<asp:PlaceHolder id="PlaceHolder1" runat="server">
			<bcw:BarcodeWebControl id="barcodeWebControl1" runat="server" />
		</asp:PlaceHolder>
	</form>
</body>
</html>
