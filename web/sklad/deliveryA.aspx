<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.deliveryA" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="RQID" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="PCloseRequest"><legend>PCloseRequest</legend>
<input type="hidden" name="RequestID" data-from="#RQID" data-attr="data-r" />
<label>Comment <input name="Comment" /></label>
<button type="button">PCloseRequest</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CloseRequest"><legend>CloseRequest</legend>
<input type="hidden" name="RequestID" data-from="#RQID" data-attr="data-r" />
<label>Comment <input name="Comment" /></label>
<input type="hidden" name="DID" data-from="?dp" />
<button type="button">CloseRequest</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="ChangeBarCode"><legend>ChangeBarCode</legend>
<label>BarCode <input name="BarCode" /></label>
<input type="hidden" name="RequestID" data-from="#RQID" data-attr="data-r" />
<button type="button">ChangeBarCode</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
