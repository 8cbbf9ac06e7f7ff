<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.AddNewDevice" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Depot without a device <select id="SkladSelector" runat="server"></select></label>
<table><asp:Literal ID="DTContent" runat="server" /></table>
<fieldset data-method="CreateNewDevice"><legend>CreateNewDevice</legend>
<label>DeviceID <input name="DeviceID" /></label>
<input type="hidden" name="SkladName" data-from="[id$=SkladSelector]" data-attr="text" />
<input type="hidden" name="SkladID" data-from="[id$=SkladSelector]" />
<label>Timeout (minutes) <input name="Timeout" value="5" /></label>
<button type="button">CreateNewDevice</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteDevice"><legend>DeleteDevice</legend>
<label>DevID (click a device's delete link) <input name="DevID" data-pick=".DeleteDev" data-attr="data-val" /></label>
<button type="button">DeleteDevice</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
