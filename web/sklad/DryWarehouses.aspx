<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.DryWarehouses" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="DTContent" runat="server" /></table>
<fieldset data-method="CreateNewDepot"><legend>CreateNewDepot</legend>
<label>DepotName <input name="DepotName" /></label>
<label>CellsInWidth <input name="CellsInWidth" /></label>
<label>CellsInHeight <input name="CellsInHeight" /></label>
<button type="button">CreateNewDepot</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="Remove"><legend>Remove</legend>
<label>ID (click a warehouse's delete button) <input name="ID" data-pick=".DeleteDepot" data-attr="data-r" /></label>
<button type="button">Remove</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
