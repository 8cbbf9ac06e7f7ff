<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.ContentShelves" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Warehouse <select id="DepotSelector" runat="server" DataTextField="Name" DataValueField="ID"></select></label>
<asp:Literal ID="TradePointContainer" runat="server" />
<label>Goods barcode <select id="BarCodeSelector" runat="server"></select></label>
<table><asp:Literal ID="SectionsPresenter" runat="server" /></table>
<fieldset data-method="AddToCellData"><legend>AddToCellData</legend>
<input type="hidden" name="DryWarehouseID" data-from="[id$=DepotSelector]" />
<label>CellID (click a cell) <input name="CellID" data-pick="a.tp" data-attr="data-pos" /></label>
<label>Name <input name="Name" /></label>
<label>EdIzm <input name="EdIzm" /></label>
<label>Count <input name="Count" /></label>
<input type="hidden" name="Barcode" data-from="[id$=BarCodeSelector]" />
<button type="button">AddToCellData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetDepotSectionInfo" data-html="1"><legend>GetDepotSectionInfo</legend>
<input type="hidden" name="DepotID" data-from="[id$=DepotSelector]" />
<button type="button">GetDepotSectionInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="RemoveCellValue"><legend>RemoveCellValue</legend>
<label>RowID (click a row of the cell's values) <input name="RowID" data-pick="tr[data-rowid]" data-attr="data-rowid" /></label>
<button type="button">RemoveCellValue</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetCellValues" data-html><legend>GetCellValues</legend>
<label>CellID (click a cell) <input name="CellID" data-pick="a.tp" data-attr="data-pos" /></label>
<button type="button">GetCellValues</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="TestSignal"><legend>TestSignal</legend>
<label>CellInfo (row_cell) <input name="CellInfo" placeholder="0_0" /></label>
<input type="hidden" name="SID" data-from="[id$=DepotSelector]" />
<button type="button">TestSignal</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="AddTradepoints"><legend>AddTradepoints</legend>
<input type="hidden" name="SID" data-from="[id$=DepotSelector]" />
<input type="hidden" name="TradePointsData" data-list="label:has(.tpch:checked)" data-keys="TPID=input@value TargetPointName=@text" />
<button type="button">AddTradepoints</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetTradepointsinDW"><legend>GetTradepointsinDW</legend>
<input type="hidden" name="SID" data-from="[id$=DepotSelector]" />
<button type="button">GetTradepointsinDW</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetBarcodeData"><legend>GetBarcodeData</legend>
<input type="hidden" name="Barcode" data-from="[id$=BarCodeSelector]" />
<button type="button">GetBarcodeData</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
