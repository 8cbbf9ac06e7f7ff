<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.Stat._default" MasterPageFile="~/Stat/stat.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="CountAllRequets" runat="server"></div>
<div id="CounRequestsInNowYear" runat="server"></div>
<div id="CountRequestsInNowMonth" runat="server"></div>
<div id="CounRequestsInToday" runat="server"></div>
<label>Flavours <select id="FlavorSelector" runat="server"></select></label>
<fieldset data-method="GetSparklineData"><legend>GetSparklineData</legend>
<button type="button">GetSparklineData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetFlavorData"><legend>GetFlavorData</legend>
<input type="hidden" name="FlavorName" data-from="[id$=FlavorSelector]" data-attr="text" />
<label>StartDate <input name="StartDate" type="date" /></label>
<label>EndDate <input name="EndDate" type="date" /></label>
<button type="button">GetFlavorData</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
