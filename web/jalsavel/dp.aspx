<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.dp" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>NORDEVIK</title>
<script src="/js/pm.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<table><asp:Literal ID="ParamsDataRows" runat="server" /></table>
<fieldset data-method="RemoveParameter"><legend>RemoveParameter</legend>
<label>ID <input name="ID" /></label>
<button type="button">RemoveParameter</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="AddParameter"><legend>AddParameter</legend>
<label>Parameter <input name="Parameter" /></label>
<button type="button">AddParameter</button>
<pre class="answer"></pre>
</fieldset>
</form>
</body>
</html>
