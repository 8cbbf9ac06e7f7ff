<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.FirstRequestBonus" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Bonus on <asp:Literal ID="IScheck" runat="server" /></label>
<span data-enabled-by="#Ch">
<label>Flavour <select id="FlavorSelector" runat="server"></select></label>
<label>Count <input type="text" id="BonusCount" runat="server" /></label>
</span>
<fieldset data-method="CreateBonus"><legend>CreateBonus</legend>
<input type="hidden" name="RefFlavor" data-from="[id$=FlavorSelector]" />
<input type="hidden" name="IsEnabled" data-from="#Ch" />
<input type="hidden" name="Count" data-from="[id$=BonusCount]" />
<button type="button">CreateBonus</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
