<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.closed" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<fieldset data-method="Filter" data-html><legend>Filter</legend>
<label>Data <textarea name="Data" data-json="1" placeholder='[{"FieldName":"Comment","Option":"like","Params":"…","Enabled":true}]'></textarea></label>
<button type="button">Filter</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
