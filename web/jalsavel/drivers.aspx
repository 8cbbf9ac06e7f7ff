<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.drivers" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>NORDEVIK</title>
<script src="/js/pm.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<table><asp:Literal ID="DriversDataRows" runat="server" /></table>
<fieldset data-method="AddNewDriver"><legend>AddNewDriver</legend>
<label>DriverFIO <input name="DriverFIO" /></label>
<label>GosNumber <input name="GosNumber" /></label>
<button type="button">AddNewDriver</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteDriver"><legend>DeleteDriver</legend>
<label>RowID <input name="RowID" /></label>
<button type="button">DeleteDriver</button>
<pre class="answer"></pre>
</fieldset>
</form>
</body>
</html>
