<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.Flavor" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="FlovorTableContent" runat="server" /></table>
<fieldset data-method="CreateNewFlovor"><legend>CreateNewFlovor</legend>
<label>FlavorName <input name="FlavorName" /></label>
<label>Code <input name="Code" /></label>
<button type="button">CreateNewFlovor</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteFlovor"><legend>DeleteFlovor</legend>
<label>RowID (click a flavour's delete link) <input name="RowID" data-pick=".DeleteFlovor" data-attr="data-val" /></label>
<button type="button">DeleteFlovor</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
