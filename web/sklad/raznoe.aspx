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
<label>RID (click a line's red button) <input name="RID" data-pick=".delRec" data-attr="data-r" /></label>
<button type="button">Remove</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="AddComment"><legend>AddComment</legend>
<label>CommentText <input name="CommentText" /></label>
<input type="hidden" name="RequestID" data-from="#RQID" data-attr="data-rq" />
<button type="button">AddComment</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="SaveChanges"><legend>SaveChanges</legend>
<input type="hidden" name="refRequest" data-from="#RQID" data-attr="data-rq" />
<input type="hidden" name="Data" data-list=".num" data-keys="RowID=@data-r Count=" />
<button type="button">SaveChanges</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="AddToRequest"><legend>AddToRequest</legend>
<input type="hidden" name="refRequest" data-from="#RQID" data-attr="data-rq" />
<input type="hidden" name="DWIR" data-list=".addR" data-keys="ValueID=@data-r Count=" />
<button type="button">AddToRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
