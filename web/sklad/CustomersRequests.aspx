<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.CustomersRequests" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="_RequestsTableData" runat="server" /></table>
<fieldset data-method="CloseRequest"><legend>CloseRequest</legend>
<label>ID (click a request's cross button) <input name="ID" data-pick=".btnclose" data-attr="data-r" /></label>
<button type="button">CloseRequest</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetCustomerReuqetsInfo"><legend>GetCustomerReuqetsInfo</legend>
<label>requestID (click a customer's name) <input name="requestID" data-pick=".infobtn" data-attr="data-r" /></label>
<button type="button">GetCustomerReuqetsInfo</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
