<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.Login" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>NORDEVIK</title>
<script src="/js/pm.js"></script>
</head>
<body>
<form id="frm" runat="server">
<asp:TextBox ID="login__username" runat="server" />
<asp:TextBox ID="login__password" runat="server" TextMode="Password" />
<asp:Button ID="loginButton" runat="server" Text="Login" OnClick="loginButton_Click" />
</form>
</body>
</html>
