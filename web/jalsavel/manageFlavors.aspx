<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.manageFlavors" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<form id="Form1" runat="server">
<table><asp:Literal ID="FlavorDataRows" runat="server" /></table>
<fieldset data-method="UpdateOrderIndex"><legend>UpdateOrderIndex</legend>
<label>RowID (click a flavour's order box) <input name="RowID" data-pick=".nmb" data-attr="data-r" /></label>
<label>Index <input name="Index" /></label>
<button type="button">UpdateOrderIndex</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteFlavor"><legend>DeleteFlavor</legend>
<label>RowID (click a flavour's delete link) <input name="RowID" data-pick=".DelRow" data-attr="data-r" /></label>
<button type="button">DeleteFlavor</button>
<pre class="answer"></pre>
</fieldset>
</form>
</asp:Content>
