<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.TradePointsPages._default" MasterPageFile="~/TradePointsPages/TPMasterPage.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="FlavorShowData" runat="server" />
<asp:Literal ID="TPID" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="CreateNewRequest"><legend>CreateNewRequest</legend>
<label>Comment <input name="Comment" /></label>
<input type="hidden" name="DWIR" data-list=".dwc" data-keys="ValueID=@data-r Count=" />
<input type="hidden" name="RDRD" data-list=".mv" data-keys="RID=@data-rowid Count=" />
<input type="hidden" name="TPID" data-from="#TPID" data-attr="data-tp" />
<button type="button">CreateNewRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
