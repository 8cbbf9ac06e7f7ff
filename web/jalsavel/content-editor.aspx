<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.ContentEditor" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="TableContent" runat="server" /></table>
<fieldset data-method="ChageShowInMainPage"><legend>ChageShowInMainPage</legend>
<label>RowID (click a flavour's switch) <input name="RowID" data-pick="table input[type=checkbox][data-r]" data-attr="data-r" /></label>
<label>Value (shown on the main page) <input type="checkbox" name="Value" /></label>
<button type="button">ChageShowInMainPage</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetFlavorInfo"><legend>GetFlavorInfo</legend>
<label>ID (click a flavour's choose button) <input name="ID" data-pick=".selb" data-attr="data-r" /></label>
<button type="button">GetFlavorInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="UpdateFlavorInfo"><legend>UpdateFlavorInfo</legend>
<label>ID (click a flavour's choose button) <input name="Info.ID" data-pick=".selb" data-attr="data-r" /></label>
<label>Name <input name="Info.Name" /></label>
<label>BarCode <input name="Info.BarCode" /></label>
<label>Desc <input name="Info.Desc" /></label>
<label>Size <input name="Info.Size" /></label>
<label>Prise <input name="Info.Prise" /></label>
<label>OldPrise <input name="Info.OldPrise" /></label>
<button type="button">UpdateFlavorInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="DeleteFlavorCompostion"><legend>DeleteFlavorCompostion</legend>
<label>ID (click the composition's row in CreateFlavorComposition's answer) <input name="ID" data-pick="tr[data-message]" data-attr="data-message" /></label>
<button type="button">DeleteFlavorCompostion</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="CreateFlavorComposition" data-html><legend>CreateFlavorComposition</legend>
<label>RefFlavor (click a flavour's choose button) <input name="RefFlavor" data-pick=".selb" data-attr="data-r" /></label>
<label>Value <input name="Value" /></label>
<button type="button">CreateFlavorComposition</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
