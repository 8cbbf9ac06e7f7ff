<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.bonus" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<form id="Form1" runat="server">
<label>Gift <select id="GiftName" runat="server"></select></label>
<label>Applies to <select id="FlSelector" runat="server"></select></label>
<table><asp:Literal ID="BonusDataRows" runat="server" /></table>
<fieldset data-method="AddNewBonus"><legend>AddNewBonus</legend>
<input type="hidden" name="GiftID" data-from="[id$=GiftName]" />
<input type="hidden" name="BonusAction" data-from="[id$=FlSelector]" />
<label>BonusType <select name="BonusType"><option value="0">Бонус действует от определенного количества заказа</option><option value="1">Бонус действует на указанное количество заказа</option></select></label>
<label>EndDate (yyyy-mm-dd) <input name="EndDate" /></label>
<label>Count <input name="Count" /></label>
<label>BonusText <input name="BonusText" /></label>
<button type="button">AddNewBonus</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteBonus"><legend>DeleteBonus</legend>
<label>RowID (click a bonus's delete link) <input name="RowID" data-pick=".DelRow" data-attr="data-r" /></label>
<button type="button">DeleteBonus</button>
<pre class="answer"></pre>
</fieldset>
</form>
</asp:Content>
