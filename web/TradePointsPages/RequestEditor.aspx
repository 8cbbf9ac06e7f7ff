<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.TradePointsPages.RequestEditor" MasterPageFile="~/TradePointsPages/TPMasterPage.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="FlavorShowData" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<asp:Literal ID="ParamContainer" runat="server" />
<asp:Literal ID="DiscusControl" runat="server" />
<fieldset data-method="AddComment"><legend>AddComment</legend>
<label>CommentText <input name="CommentText" /></label>
<input type="hidden" name="RequestID" data-from="#ParamContainer" />
<button type="button">AddComment</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="SaveChanges"><legend>SaveChanges</legend>
<input type="hidden" name="RqID" data-from="#ParamContainer" />
<input type="hidden" name="DWIR" data-list=".dwc" data-keys="ValueID=@data-r Count=" />
<input type="hidden" name="RDRD" data-list=".mv" data-keys="RID=@data-rowid Count=" />
<button type="button">SaveChanges</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
