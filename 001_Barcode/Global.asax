<%@ Application Inherits="Barcode.Global" Language="C#" %>
