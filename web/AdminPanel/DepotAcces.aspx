<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.DepotAcces" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>User <select id="UserSelector" runat="server"></select></label>
<label>Depot <select id="Depots"><asp:Literal ID="DepotSelectorItems" runat="server" /></select></label>
<table><asp:Literal ID="AccesContent" runat="server" /></table>
<fieldset data-method="CreateAcces"><legend>CreateAcces</legend>
<input type="hidden" name="DepID" data-from="#Depots" />
<input type="hidden" name="SkladType" data-from="#Depots" data-attr="data-v" />
<input type="hidden" name="UserName" data-from="[id$=UserSelector]" />
<button type="button">CreateAcces</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteAcces"><legend>DeleteAcces</legend>
<label>RowID (click an access row's link) <input name="RowID" data-pick=".remac" data-attr="data-r" /></label>
<button type="button">DeleteAcces</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
