<%@ Page Language="C#" AutoEventWireup="false" Inherits="solroRio.DataReports.Web.Example.Default" %>
<!DOCTYPE html>
<html>
<head>
    <title>Report viewer</title>
</head>
<body>
    <form id="form1" runat="server">
        <dr:WebViewer ID="WebViewer1" runat="server" Width="900px" Height="640px" />
    </form>
</body>
</html>
