<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.bonus" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<form id="Form1" runat="server">
<select id="GiftName" runat="server"></select>
<select id="FlSelector" runat="server"></select>
<table><asp:Literal ID="BonusDataRows" runat="server" /></table>
<fieldset data-method="AddNewBonus"><legend>AddNewBonus</legend>
<label>GiftID <input name="GiftID" /></label>
<label>BonusAction <input name="BonusAction" /></label>
<label>BonusType <input name="BonusType" /></label>
<label>EndDate <input name="EndDate" /></label>
<label>Count <input name="Count" /></label>
<label>BonusText <input name="BonusText" /></label>
<button type="button">AddNewBonus</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteBonus"><legend>DeleteBonus</legend>
<label>RowID <input name="RowID" /></label>
<button type="button">DeleteBonus</button>
<pre class="answer"></pre>
</fieldset>
</form>
</asp:Content>
