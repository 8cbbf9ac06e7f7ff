<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.RefrCellSections" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="DepotSelector" runat="server"></select>
<select id="FlavorSelector" runat="server"></select>
<select id="CellTypeSelector" runat="server"></select>
<asp:Literal ID="TradePointContainer" runat="server" />
<table><asp:Literal ID="SectionsPresenter" runat="server" /></table>
<fieldset data-method="GetDepotSectionInfo"><legend>GetDepotSectionInfo</legend>
<label>DepotID <input name="DepotID" /></label>
<button type="button">GetDepotSectionInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="SaveCellsInfo"><legend>SaveCellsInfo</legend>
<label>RefDepot <input name="RefDepot" /></label>
<label>CD <textarea name="CD" data-json="1"></textarea></label>
<button type="button">SaveCellsInfo</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetCellInformation"><legend>GetCellInformation</legend>
<label>DepotID <input name="DepotID" /></label>
<label>CellPosition <input name="CellPosition" /></label>
<button type="button">GetCellInformation</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="TestSignal"><legend>TestSignal</legend>
<label>CellInfo <input name="CellInfo" /></label>
<label>SID <input name="SID" /></label>
<button type="button">TestSignal</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
