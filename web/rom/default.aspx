<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.rom._default" MasterPageFile="~/rom/rommainmaster.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Depot <select id="DepotSelector" runat="server"></select></label>
<table><asp:Literal ID="TableContentDEPOT" runat="server" /></table>
<fieldset data-method="Show" data-html><legend>Show</legend>
<button type="button">Show</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CustomerInfo"><legend>CustomerInfo</legend>
<label>ID (click a customer's tick button) <input name="ID" data-pick=".seluser" data-attr="data-r" /></label>
<button type="button">CustomerInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="ShowTempData" data-html><legend>ShowTempData</legend>
<button type="button">ShowTempData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DepotChange" data-html><legend>DepotChange</legend>
<input type="hidden" name="Value" data-from="[id$=DepotSelector]" />
<button type="button">DepotChange</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="ADDTempData"><legend>ADDTempData</legend>
<input type="hidden" name="TempData" data-list=".DepValues" data-keys="Count= ID=@data-r DepotType=@data-dtype|n" />
<button type="button">ADDTempData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="SaveTempData"><legend>SaveTempData</legend>
<input type="hidden" name="Data" data-list=".pcount" data-keys="ID=@data-r Count=" data-all />
<button type="button">SaveTempData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CreateRequest"><legend>CreateRequest</legend>
<label>CustomerID (click a customer's tick button) <input name="CustomerID" data-pick=".seluser" data-attr="data-r" /></label>
<label>DelivDate <input name="DelivDate" placeholder="yyyy-mm-dd" /></label>
<label>HaveCheck <input type="checkbox" name="HaveCheck" /></label>
<label>HaveFact <input type="checkbox" name="HaveFact" /></label>
<label>TimePeriod <input name="TimePeriod" /></label>
<button type="button">CreateRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
