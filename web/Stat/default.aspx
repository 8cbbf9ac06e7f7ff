<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.Stat._default" MasterPageFile="~/Stat/stat.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="CountAllRequets" runat="server"></div>
<div id="CounRequestsInNowYear" runat="server"></div>
<div id="CountRequestsInNowMonth" runat="server"></div>
<div id="CounRequestsInToday" runat="server"></div>
<select id="FlavorSelector" runat="server"></select>
<fieldset data-method="GetSparklineData"><legend>GetSparklineData</legend>
<button type="button">GetSparklineData</button>
<pre class="answer"></pre>
</fieldset>
<fieldset data-method="GetFlavorData"><legend>GetFlavorData</legend>
<label>FlavorName <input name="FlavorName" /></label>
<label>StartDate <input name="StartDate" /></label>
<label>EndDate <input name="EndDate" /></label>
<button type="button">GetFlavorData</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
