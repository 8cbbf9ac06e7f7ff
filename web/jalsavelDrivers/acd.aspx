<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavelDrivers.acd" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>NORDEVIK</title>
<script src="/js/pm.js"></script>
</head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
