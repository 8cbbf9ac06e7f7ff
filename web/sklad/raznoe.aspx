<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.raznoe" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="RequestSender" runat="server"></div>
<asp:Literal ID="RQIDLiteral" runat="server" />
<table><asp:Literal ID="RaznoeRows" runat="server" /></table>
<div id="RequestSendDate" runat="server"></div>
<table><asp:Literal ID="RaznoeShowData" runat="server" /></table>
<asp:Literal ID="ParamContainer" runat="server" />
<asp:Literal ID="DiscusControl" runat="server" />
<fieldset data-method="Remove"><legend>Remove</legend>
<label>RID <input name="RID" /></label>
<button type="button">Remove</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="AddComment"><legend>AddComment</legend>
<label>CommentText <input name="CommentText" /></label>
<label>RequestID <input name="RequestID" /></label>
<button type="button">AddComment</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="SaveChanges"><legend>SaveChanges</legend>
<label>refRequest <input name="refRequest" /></label>
<label>Data <textarea name="Data" data-json="1"></textarea></label>
<button type="button">SaveChanges</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="AddToRequest"><legend>AddToRequest</legend>
<label>refRequest <input name="refRequest" /></label>
<label>DWIR <textarea name="DWIR" data-json="1"></textarea></label>
<button type="button">AddToRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
