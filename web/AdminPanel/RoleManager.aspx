<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.RoleManager" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="RoleTableData" runat="server" /></table>
<fieldset data-method="CreateNewRole"><legend>CreateNewRole</legend>
<label>RoleName <input name="RoleName" /></label>
<label>RoleDesc <input name="RoleDesc" /></label>
<button type="button">CreateNewRole</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteRole"><legend>DeleteRole</legend>
<label>RoleID (click a role's delete link) <input name="RoleID" data-pick=".DeleteRole" data-attr="data-val" /></label>
<button type="button">DeleteRole</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
