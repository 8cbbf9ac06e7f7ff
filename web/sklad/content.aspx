<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.ContentShelves" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="DepotSelector" runat="server" DataTextField="Name" DataValueField="ID"></select>
<asp:Literal ID="TradePointContainer" runat="server" />
<select id="BarCodeSelector" runat="server"></select>
<table><asp:Literal ID="SectionsPresenter" runat="server" /></table>
<fieldset data-method="AddToCellData"><legend>AddToCellData</legend>
<label>DryWarehouseID <input name="DryWarehouseID" /></label>
<label>CellID <input name="CellID" /></label>
<label>Name <input name="Name" /></label>
<label>EdIzm <input name="EdIzm" /></label>
<label>Count <input name="Count" /></label>
<label>Barcode <input name="Barcode" /></label>
<button type="button">AddToCellData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetDepotSectionInfo"><legend>GetDepotSectionInfo</legend>
<label>DepotID <input name="DepotID" /></label>
<button type="button">GetDepotSectionInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="RemoveCellValue"><legend>RemoveCellValue</legend>
<label>RowID <input name="RowID" /></label>
<button type="button">RemoveCellValue</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetCellValues"><legend>GetCellValues</legend>
<label>CellID <input name="CellID" /></label>
<button type="button">GetCellValues</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="TestSignal"><legend>TestSignal</legend>
<label>CellInfo <input name="CellInfo" /></label>
<label>SID <input name="SID" /></label>
<button type="button">TestSignal</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="AddTradepoints"><legend>AddTradepoints</legend>
<label>SID <input name="SID" /></label>
<label>TradePointsData <textarea name="TradePointsData" data-json="1"></textarea></label>
<button type="button">AddTradepoints</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetTradepointsinDW"><legend>GetTradepointsinDW</legend>
<label>SID <input name="SID" /></label>
<button type="button">GetTradepointsinDW</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetBarcodeData"><legend>GetBarcodeData</legend>
<label>Barcode <input name="Barcode" /></label>
<button type="button">GetBarcodeData</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
