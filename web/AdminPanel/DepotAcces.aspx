<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.DepotAcces" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="UserSelector" runat="server"></select>
<select><asp:Literal ID="DepotSelectorItems" runat="server" /></select>
<table><asp:Literal ID="AccesContent" runat="server" /></table>
<fieldset data-method="CreateAcces"><legend>CreateAcces</legend>
<label>DepID <input name="DepID" /></label>
<label>SkladType <input name="SkladType" /></label>
<label>UserName <input name="UserName" /></label>
<button type="button">CreateAcces</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteAcces"><legend>DeleteAcces</legend>
<label>RowID <input name="RowID" /></label>
<button type="button">DeleteAcces</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
