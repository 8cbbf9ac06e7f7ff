<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.AddNewDevice" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="SkladSelector" runat="server"></select>
<table><asp:Literal ID="DTContent" runat="server" /></table>
<fieldset data-method="CreateNewDevice"><legend>CreateNewDevice</legend>
<label>DeviceID <input name="DeviceID" /></label>
<label>SkladName <input name="SkladName" /></label>
<label>SkladID <input name="SkladID" /></label>
<label>Timeout <input name="Timeout" /></label>
<button type="button">CreateNewDevice</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteDevice"><legend>DeleteDevice</legend>
<label>DevID <input name="DevID" /></label>
<button type="button">DeleteDevice</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
