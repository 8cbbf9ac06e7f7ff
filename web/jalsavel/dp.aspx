<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.dp" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<form id="Form1" runat="server">
<table><asp:Literal ID="ParamsDataRows" runat="server" /></table>
<fieldset data-method="RemoveParameter"><legend>RemoveParameter</legend>
<label>ID (click a parameter's delete link) <input name="ID" data-pick=".delRow" data-attr="data-r" /></label>
<button type="button">RemoveParameter</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="AddParameter"><legend>AddParameter</legend>
<label>Parameter <input name="Parameter" /></label>
<button type="button">AddParameter</button>
<pre class="answer"></pre>
</fieldset>
</form>
</asp:Content>
