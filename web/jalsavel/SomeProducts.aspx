<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.SomeProducts" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Main product <select id="RSelector" runat="server"></select></label>
<table><asp:Literal ID="TableContent" runat="server" /></table>
<fieldset data-method="GetCheckedProducts"><legend>GetCheckedProducts</legend>
<input type="hidden" name="ID" data-from="[id$=RSelector]" />
<button type="button">GetCheckedProducts</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="UpdateSomeProductData"><legend>UpdateSomeProductData</legend>
<input type="hidden" name="FromProduct" data-from="[id$=RSelector]" />
<label>Product (click a related product's box) <input name="Product" data-pick=".ch" data-attr="data-r" /></label>
<label>Operation (ticked: link, not ticked: unlink) <input type="checkbox" name="Operation" /></label>
<button type="button">UpdateSomeProductData</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
