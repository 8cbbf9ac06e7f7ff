<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.ReplenishmentA" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="refrSelector" runat="server"></select>
<fieldset data-method="GetFlavorByCode"><legend>GetFlavorByCode</legend>
<label>BarCode <input name="BarCode" /></label>
<label>DI <input name="DI" /></label>
<button type="button">GetFlavorByCode</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
