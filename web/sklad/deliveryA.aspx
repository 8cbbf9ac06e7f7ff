<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.deliveryA" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="RQID" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="PCloseRequest"><legend>PCloseRequest</legend>
<label>RequestID <input name="RequestID" /></label>
<label>Comment <input name="Comment" /></label>
<button type="button">PCloseRequest</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CloseRequest"><legend>CloseRequest</legend>
<label>RequestID <input name="RequestID" /></label>
<label>Comment <input name="Comment" /></label>
<label>DID <input name="DID" /></label>
<button type="button">CloseRequest</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="ChangeBarCode"><legend>ChangeBarCode</legend>
<label>BarCode <input name="BarCode" /></label>
<label>RequestID <input name="RequestID" /></label>
<button type="button">ChangeBarCode</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
