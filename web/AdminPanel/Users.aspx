<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.UsersManage" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Role <select id="RoleSelector" runat="server"></select></label>
<select id="DTypeSelector" runat="server"></select>
<table><asp:Literal ID="UTableBody" runat="server" /></table>
<fieldset data-method="CreateNewUser"><legend>CreateNewUser</legend>
<label>Password <input name="Password" /></label>
<label>ConfirmPassword <input name="ConfirmPassword" /></label>
<label>UserName <input name="UserName" /></label>
<input type="hidden" name="RoleID" data-from="[id$=RoleSelector]" />
<label>DType <input name="DType" value="0" /></label>
<label>FIO <input name="FIO" /></label>
<label>Citi <input name="Citi" /></label>
<button type="button">CreateNewUser</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteUser"><legend>DeleteUser</legend>
<label>UserName (click a user's delete link) <input name="UserName" data-pick="[data-val]" data-attr="data-val" /></label>
<button type="button">DeleteUser</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
