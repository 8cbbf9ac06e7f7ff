<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.UsersManage" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="RoleSelector" runat="server"></select>
<select id="DTypeSelector" runat="server"></select>
<table><asp:Literal ID="UTableBody" runat="server" /></table>
<fieldset data-method="CreateNewUser"><legend>CreateNewUser</legend>
<label>Password <input name="Password" /></label>
<label>ConfirmPassword <input name="ConfirmPassword" /></label>
<label>UserName <input name="UserName" /></label>
<label>RoleID <input name="RoleID" /></label>
<label>DType <input name="DType" /></label>
<label>FIO <input name="FIO" /></label>
<label>Citi <input name="Citi" /></label>
<button type="button">CreateNewUser</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteUser"><legend>DeleteUser</legend>
<label>UserName <input name="UserName" /></label>
<button type="button">DeleteUser</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
