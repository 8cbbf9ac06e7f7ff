<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.TradePointsPages.RequestEditor" MasterPageFile="~/TradePointsPages/TPMasterPage.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="FlavorShowData" runat="server" />
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<asp:Literal ID="ParamContainer" runat="server" />
<asp:Literal ID="DiscusControl" runat="server" />
<fieldset data-method="AddComment"><legend>AddComment</legend>
<label>CommentText <input name="CommentText" /></label>
<label>RequestID <input name="RequestID" /></label>
<button type="button">AddComment</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="SaveChanges"><legend>SaveChanges</legend>
<label>RqID <input name="RqID" /></label>
<label>DWIR <textarea name="DWIR" data-json="1"></textarea></label>
<label>RDRD <textarea name="RDRD" data-json="1"></textarea></label>
<button type="button">SaveChanges</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
