<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.rom._default" MasterPageFile="~/rom/rommainmaster.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="DepotSelector" runat="server"></select>
<table><asp:Literal ID="TableContentDEPOT" runat="server" /></table>
<fieldset data-method="Show"><legend>Show</legend>
<button type="button">Show</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CustomerInfo"><legend>CustomerInfo</legend>
<label>ID <input name="ID" /></label>
<button type="button">CustomerInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="ShowTempData"><legend>ShowTempData</legend>
<button type="button">ShowTempData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DepotChange"><legend>DepotChange</legend>
<label>Value <input name="Value" /></label>
<button type="button">DepotChange</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="ADDTempData"><legend>ADDTempData</legend>
<label>TempData <textarea name="TempData" data-json="1"></textarea></label>
<button type="button">ADDTempData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="SaveTempData"><legend>SaveTempData</legend>
<label>Data <textarea name="Data" data-json="1"></textarea></label>
<button type="button">SaveTempData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CreateRequest"><legend>CreateRequest</legend>
<label>CustomerID <input name="CustomerID" /></label>
<label>DelivDate <input name="DelivDate" /></label>
<label>HaveCheck <input type="checkbox" name="HaveCheck" /></label>
<label>HaveFact <input type="checkbox" name="HaveFact" /></label>
<label>TimePeriod <input name="TimePeriod" /></label>
<button type="button">CreateRequest</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
