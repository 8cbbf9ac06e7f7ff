<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.cars" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>NORDEVIK</title>
<script src="/js/pm.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<table><asp:Literal ID="TSDataRows" runat="server" /></table>
<fieldset data-method="AddNewCar"><legend>AddNewCar</legend>
<label>Marka <input name="Marka" /></label>
<label>GosNumber <input name="GosNumber" /></label>
<button type="button">AddNewCar</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteCar"><legend>DeleteCar</legend>
<label>RowID (click a car's delete link) <input name="RowID" data-pick=".DelRow" data-attr="data-r" /></label>
<button type="button">DeleteCar</button>
<pre class="answer"></pre>
</fieldset>
</form>
</body>
</html>
