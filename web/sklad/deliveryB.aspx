<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.deliveryB" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="RQID" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="CloseRequest"><legend>CloseRequest</legend>
<label>Message <input name="Message" /></label>
<input type="hidden" name="RequestID" data-from="#RQID" data-attr="data-r" />
<input type="hidden" name="DepID" data-from="?dp" />
<button type="button">CloseRequest</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="PCloseRequest"><legend>PCloseRequest</legend>
<label>Message <input name="Message" /></label>
<input type="hidden" name="RequestID" data-from="#RQID" data-attr="data-r" />
<button type="button">PCloseRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
