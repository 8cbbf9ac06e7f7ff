<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad._default" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Depot <select id="DepotSelector" runat="server"></select></label>
<asp:Literal ID="RqItemsContainer" runat="server" />
<fieldset data-method="GetNewRequests"><legend>GetNewRequests</legend>
<button type="button">GetNewRequests</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetRequestsbyDepotID" data-html><legend>GetRequestsbyDepotID</legend>
<input type="hidden" name="Value" data-from="[id$=DepotSelector]" />
<button type="button">GetRequestsbyDepotID</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-go="ViewRequest.aspx"><legend>Open a refrigerated depot's request</legend>
<label>rid (click a request) <input name="rid" data-pick="tr[data-requestid]" data-attr="data-requestid" /></label>
<input type="hidden" name="dp" data-from="[id$=DepotSelector]" data-match="[^|]+" />
<button type="button">ViewRequest</button>
</fieldset>
<fieldset data-go="deliveryA.aspx"><legend>Deliver a refrigerated depot's request</legend>
<label>rid (click a request) <input name="rid" data-pick="tr[data-requestid]" data-attr="data-requestid" /></label>
<input type="hidden" name="dp" data-from="[id$=DepotSelector]" data-match="[^|]+" />
<button type="button">deliveryA</button>
</fieldset>
<fieldset data-go="raznoe.aspx"><legend>Open a dry warehouse's request</legend>
<label>rid (click a request) <input name="rid" data-pick="tr[data-requestid]" data-attr="data-requestid" /></label>
<input type="hidden" name="dp" data-from="[id$=DepotSelector]" data-match="[^|]+" />
<button type="button">raznoe</button>
</fieldset>
<fieldset data-go="deliveryB.aspx"><legend>Deliver a dry warehouse's request</legend>
<label>rid (click a request) <input name="rid" data-pick="tr[data-requestid]" data-attr="data-requestid" /></label>
<input type="hidden" name="dp" data-from="[id$=DepotSelector]" data-match="[^|]+" />
<button type="button">deliveryB</button>
</fieldset>
</asp:Content>
