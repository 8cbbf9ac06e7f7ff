<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.SendRequest" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="FlavorShowData" runat="server" />
<asp:Literal ID="_TPID" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="CreateNewRequest"><legend>CreateNewRequest</legend>
<label>Comment <input name="Comment" /></label>
<label>DWIR <textarea name="DWIR" data-json="1"></textarea></label>
<label>RDRD <textarea name="RDRD" data-json="1"></textarea></label>
<label>TPID <input name="TPID" /></label>
<button type="button">CreateNewRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
