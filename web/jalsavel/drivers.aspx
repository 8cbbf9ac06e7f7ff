<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.drivers" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<form id="Form1" runat="server">
<table><asp:Literal ID="DriversDataRows" runat="server" /></table>
<fieldset data-method="AddNewDriver"><legend>AddNewDriver</legend>
<label>DriverFIO <input name="DriverFIO" /></label>
<label>GosNumber <input name="GosNumber" /></label>
<button type="button">AddNewDriver</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteDriver"><legend>DeleteDriver</legend>
<label>RowID (click a driver's delete link) <input name="RowID" data-pick=".DelRow" data-attr="data-r" /></label>
<button type="button">DeleteDriver</button>
<pre class="answer"></pre>
</fieldset>
</form>
</asp:Content>
