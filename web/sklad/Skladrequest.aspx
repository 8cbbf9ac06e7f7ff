<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.SendRequest" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="FlavorShowData" runat="server" />
<asp:Literal ID="_TPID" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="CreateNewRequest"><legend>CreateNewRequest</legend>
<label>Comment <input name="Comment" /></label>
<input type="hidden" name="DWIR" data-list=".dwc" data-keys="ValueID=@data-r Count=" />
<input type="hidden" name="RDRD" data-list=".mv" data-keys="RID=@data-rowid Count=" />
<input type="hidden" name="TPID" data-from="#TPID" data-attr="data-r" />
<button type="button">CreateNewRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
