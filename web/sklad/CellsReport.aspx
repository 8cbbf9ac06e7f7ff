<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.CellsReport" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>NORDEVIK</title>
<script src="/js/pm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div id="Sender" runat="server"></div>
<div id="SendDate" runat="server"></div>
<div id="CloseDate" runat="server"></div>
<div id="SenderUserName" runat="server"></div>
<div id="RequestText" runat="server"></div>
<div id="CloseText" runat="server"></div>
<table><asp:Literal ID="MorojnoeTable" runat="server" /></table>
<asp:Literal ID="RaznoeTable" runat="server" />
</form>
</body>
</html>
