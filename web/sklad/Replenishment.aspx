<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.ReplenishmentA" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Refrigerated warehouse <select id="refrSelector" runat="server"></select></label>
<fieldset data-method="GetFlavorByCode"><legend>GetFlavorByCode</legend>
<label>BarCode <input name="BarCode" /></label>
<input type="hidden" name="DI" data-from="[id$=refrSelector]" />
<button type="button">GetFlavorByCode</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
