<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.OutletsManagement" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="Trp" runat="server" /></table>
<fieldset data-method="CreateNewTradePoint"><legend>CreateNewTradePoint</legend>
<label>TradePointName <input name="TradePointName" /></label>
<button type="button">CreateNewTradePoint</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteTradePoint"><legend>DeleteTradePoint</legend>
<label>RowID (click a trade point's delete link) <input name="RowID" data-pick=".DeleteTradePoint" data-attr="data-val" /></label>
<button type="button">DeleteTradePoint</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
