<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.CustomerMngDepAc" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Customer manager <select id="UserSelector" runat="server"></select></label>
<label>Warehouse <select id="DepotSelector"><asp:Literal ID="DepotSelectorItems" runat="server" /></select></label>
<table><asp:Literal ID="AccesContent" runat="server" /></table>
<fieldset data-method="Show" data-html="1"><legend>Show</legend>
<button type="button">Show</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CreateAcces"><legend>CreateAcces</legend>
<input type="hidden" name="DepID" data-from="#DepotSelector" />
<input type="hidden" name="SkladType" data-from="#DepotSelector" data-attr="data-v" />
<input type="hidden" name="UserName" data-from="[id$=UserSelector]" />
<button type="button">CreateAcces</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteAcces"><legend>DeleteAcces</legend>
<label>RowID (click an access row's red button) <input name="RowID" data-pick=".remac" data-attr="data-r" /></label>
<button type="button">DeleteAcces</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
