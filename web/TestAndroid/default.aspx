<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.TestAndroid._default" MasterPageFile="~/TestAndroid/MainMasterPage.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="_TPText" runat="server"></div>
<asp:Literal ID="FlavorShowData" runat="server" />
<asp:Literal ID="TPID" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="CreateNewRequest"><legend>CreateNewRequest</legend>
<label>Comment <input name="Comment" /></label>
<label>DWIR <textarea name="DWIR" data-json="1"></textarea></label>
<label>RDRD <textarea name="RDRD" data-json="1"></textarea></label>
<label>TPID <input name="TPID" /></label>
<button type="button">CreateNewRequest</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetToken"><legend>GetToken</legend>
<label>UserName <input name="UserName" /></label>
<label>Pass <input name="Pass" /></label>
<button type="button">GetToken</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
