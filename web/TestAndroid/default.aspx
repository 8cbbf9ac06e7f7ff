<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.TestAndroid._default" MasterPageFile="~/TestAndroid/MainMasterPage.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="_TPText" runat="server"></div>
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
<fieldset data-method="GetToken"><legend>GetToken</legend>
<label>UserName <input name="UserName" /></label>
<label>Pass <input name="Pass" /></label>
<button type="button">GetToken</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
