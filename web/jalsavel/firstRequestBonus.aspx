<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.FirstRequestBonus" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="IScheck" runat="server" />
<select id="FlavorSelector" runat="server"></select>
<input type="text" id="BonusCount" runat="server" />
<fieldset data-method="CreateBonus"><legend>CreateBonus</legend>
<label>RefFlavor <input name="RefFlavor" /></label>
<label>IsEnabled <input type="checkbox" name="IsEnabled" /></label>
<label>Count <input name="Count" /></label>
<button type="button">CreateBonus</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
