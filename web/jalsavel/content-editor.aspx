<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.ContentEditor" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="TableContent" runat="server" /></table>
<fieldset data-method="ChageShowInMainPage"><legend>ChageShowInMainPage</legend>
<label>RowID <input name="RowID" /></label>
<label>Value <input type="checkbox" name="Value" /></label>
<button type="button">ChageShowInMainPage</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetFlavorInfo"><legend>GetFlavorInfo</legend>
<label>ID <input name="ID" /></label>
<button type="button">GetFlavorInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="UpdateFlavorInfo"><legend>UpdateFlavorInfo</legend>
<label>Info <textarea name="Info" data-json="1"></textarea></label>
<button type="button">UpdateFlavorInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteFlavorCompostion"><legend>DeleteFlavorCompostion</legend>
<label>ID <input name="ID" /></label>
<button type="button">DeleteFlavorCompostion</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CreateFlavorComposition"><legend>CreateFlavorComposition</legend>
<label>RefFlavor <input name="RefFlavor" /></label>
<label>Value <input name="Value" /></label>
<button type="button">CreateFlavorComposition</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
