<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.OutletsManagement" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="Trp" runat="server" /></table>
<fieldset data-method="Show" data-html="1"><legend>Show</legend>
<button type="button">Show</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="Create"><legend>Create</legend>
<label>Name <input name="Name" /></label>
<button type="button">Create</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="Edit"><legend>Edit</legend>
<label>ID (in the shown list, a trade point's first button) <input name="ID" data-pick=".EditRow" data-attr="data-id" /></label>
<label>Name <input name="Name" /></label>
<button type="button">Edit</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="Remove"><legend>Remove</legend>
<label>ID (in the shown list, a trade point's second button) <input name="ID" data-pick=".RemoveRow" data-attr="data-id" /></label>
<button type="button">Remove</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="Info"><legend>Info</legend>
<label>ID (in the shown list, either button of a trade point) <input name="ID" data-pick=".EditRow, .RemoveRow" data-attr="data-id" /></label>
<button type="button">Info</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
