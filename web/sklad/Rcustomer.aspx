<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.Rcustomer" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="TableData" runat="server" /></table>
<select id="DTypeSelector" runat="server"></select>
<fieldset data-method="CreateNewCustomer"><legend>CreateNewCustomer</legend>
<label>PhoneNumber <input name="PhoneNumber" /></label>
<label>SourceName <input name="SourceName" /></label>
<label>FIO <input name="FIO" /></label>
<label>Adress <input name="Adress" /></label>
<label>CustomerType (0 cafe, 1 shop) <input name="CustomerType" value="0" /></label>
<label>Lat <input name="Lat" /></label>
<label>Lon <input name="Lon" /></label>
<button type="button">CreateNewCustomer</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="Enable"><legend>Enable</legend>
<label>CustomerID (click a customer's checkbox) <input name="CustomerID" data-pick=".ch" data-attr="data-id" /></label>
<label>Value (ticked: active) <input type="checkbox" name="Value" /></label>
<button type="button">Enable</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="Filter" data-html><legend>Filter</legend>
<label>FilterData <textarea name="FilterData" data-json="1" placeholder='[{"FieldName":"CustomerName","Option":"like","Params":"…","Enabled":true}]'></textarea></label>
<button type="button">Filter</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
