<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.RefrCellSections" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Refrigerated warehouse <select id="DepotSelector" runat="server"></select></label>
<label>Flavour <select id="FlavorSelector" runat="server"></select></label>
<label>Cell type <select id="CellTypeSelector" runat="server"></select></label>
<asp:Literal ID="TradePointContainer" runat="server" />
<table><asp:Literal ID="SectionsPresenter" runat="server" /></table>
<fieldset data-method="GetDepotSectionInfo" data-html="1"><legend>GetDepotSectionInfo</legend>
<input type="hidden" name="DepotID" data-from="[id$=DepotSelector]" />
<button type="button">GetDepotSectionInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="SaveCellsInfo"><legend>SaveCellsInfo</legend>
<input type="hidden" name="RefDepot" data-from="[id$=DepotSelector]" />
<label>CellPosition (click a cell) <input name="CD.CellPosition" data-pick="a.tp" data-attr="data-pos" /></label>
<input type="hidden" name="CD.FlavorName" data-from="[id$=FlavorSelector]" data-attr="text" />
<input type="hidden" name="CD.CellTypeName" data-from="[id$=CellTypeSelector]" data-attr="text" />
<label>Count <input name="CD.Count" value="0" /></label>
<input type="hidden" name="CD.CellsTPs" data-list="label:has(.tpch:checked)" data-keys="TPID=input@value TargetPointName=@text" />
<button type="button">SaveCellsInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetCellInformation"><legend>GetCellInformation</legend>
<input type="hidden" name="DepotID" data-from="[id$=DepotSelector]" />
<label>CellPosition (click a cell) <input name="CellPosition" data-pick="a.tp" data-attr="data-pos" /></label>
<button type="button">GetCellInformation</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="TestSignal"><legend>TestSignal</legend>
<label>CellInfo (click a cell) <input name="CellInfo" data-pick="a.tp" data-attr="data-pos" /></label>
<input type="hidden" name="SID" data-from="[id$=DepotSelector]" />
<button type="button">TestSignal</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
