<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.extradition" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="CloseRequest"><legend>CloseRequest</legend>
<label>RequestID (click a request's red button) <input name="RequestID" data-pick=".cls" data-attr="data-r" /></label>
<label>Comment <input name="Comment" /></label>
<button type="button">CloseRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
