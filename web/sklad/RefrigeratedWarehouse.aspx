<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.RefrigeratedWarehouse" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="DTContent" runat="server" /></table>
<fieldset data-method="CreateNewDepot"><legend>CreateNewDepot</legend>
<label>DepotName <input name="DepotName" /></label>
<label>CellsInWidth <input name="CellsInWidth" /></label>
<label>CellsInHeight <input name="CellsInHeight" /></label>
<label>Vcount <input name="Vcount" /></label>
<button type="button">CreateNewDepot</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="RemoveDepot"><legend>RemoveDepot</legend>
<label>DepId (click a warehouse's delete button) <input name="DepId" data-pick=".DeleteDepot" data-attr="data-r" /></label>
<button type="button">RemoveDepot</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
