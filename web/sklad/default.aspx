<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad._default" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="DepotSelector" runat="server"></select>
<asp:Literal ID="RqItemsContainer" runat="server" />
<fieldset data-method="GetNewRequests"><legend>GetNewRequests</legend>
<button type="button">GetNewRequests</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetRequestsbyDepotID"><legend>GetRequestsbyDepotID</legend>
<label>Value <input name="Value" /></label>
<button type="button">GetRequestsbyDepotID</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
