<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.CellsTypesEditor" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="STTable" runat="server" /></table>
<fieldset data-method="CreateNewCellType"><legend>CreateNewCellType</legend>
<label>CellType <input name="CellType" /></label>
<button type="button">CreateNewCellType</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteCellType"><legend>DeleteCellType</legend>
<label>CellID (click a cell type's delete link) <input name="CellID" data-pick=".DeleteST" data-attr="data-val" /></label>
<button type="button">DeleteCellType</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
