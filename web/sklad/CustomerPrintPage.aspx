<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.CustomerPrintPage" %>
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
<div id="PhoneNumber" runat="server"></div>
<div id="Adress" runat="server"></div>
<div id="DelivDAte" runat="server"></div>
<div id="SchetFact" runat="server"></div>
<div id="TimeDEliv" runat="server"></div>
<div id="MngSender" runat="server"></div>
<div id="RDAteTime" runat="server"></div>
<div id="Status" runat="server"></div>
<div id="FiskalCheck" runat="server"></div>
<table><asp:Literal ID="ContentData" runat="server" /></table>
</form>
</body>
</html>
