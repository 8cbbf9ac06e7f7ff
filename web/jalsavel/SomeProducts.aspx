<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.SomeProducts" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="RSelector" runat="server"></select>
<table><asp:Literal ID="TableContent" runat="server" /></table>
<fieldset data-method="GetCheckedProducts"><legend>GetCheckedProducts</legend>
<label>ID <input name="ID" /></label>
<button type="button">GetCheckedProducts</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="UpdateSomeProductData"><legend>UpdateSomeProductData</legend>
<label>FromProduct <input name="FromProduct" /></label>
<label>Product <input name="Product" /></label>
<label>Operation <input type="checkbox" name="Operation" /></label>
<button type="button">UpdateSomeProductData</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
