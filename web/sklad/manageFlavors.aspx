<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.manageFlavors" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>NORDEVIK</title>
<script src="/js/pm.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<table><asp:Literal ID="FlavorDataRows" runat="server" /></table>
<fieldset data-method="UpdateOrderIndex"><legend>UpdateOrderIndex</legend>
<label>RowID (click a flavour's order box) <input name="RowID" data-pick="input.nmb" data-attr="data-r" /></label>
<label>Index <input name="Index" /></label>
<button type="button">UpdateOrderIndex</button>
<pre class="answer"></pre>
</fieldset>
</form>
</body>
</html>
