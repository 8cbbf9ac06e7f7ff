<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.RefrigeratedWarehouse" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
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
</asp:Content>
