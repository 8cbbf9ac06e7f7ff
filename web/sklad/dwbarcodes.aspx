<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.dwbarcodes" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="DWBarCodesTableContent" runat="server" /></table>
<fieldset data-method="AddNewBarcode"><legend>AddNewBarcode</legend>
<label>Barcode <input name="Barcode" /></label>
<label>BarcodeValue <input name="BarcodeValue" /></label>
<label>DefaultCount <input name="DefaultCount" /></label>
<label>DefaulEdIzm <input name="DefaulEdIzm" /></label>
<button type="button">AddNewBarcode</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="UpdateCode"><legend>UpdateCode</legend>
<label>Code <input name="Code" /></label>
<label>RowID (click a barcode's save link) <input name="RowID" data-pick=".SaveChg" data-attr="data-r" /></label>
<button type="button">UpdateCode</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteBarcode"><legend>DeleteBarcode</legend>
<label>RowID (click a barcode's delete link) <input name="RowID" data-pick=".DelR" data-attr="data-r" /></label>
<button type="button">DeleteBarcode</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
