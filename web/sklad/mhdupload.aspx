<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.mhdupload" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="CarSelector" runat="server"></select>
<select id="DriverSelector" runat="server"></select>
<table><asp:Literal ID="FlavorDataTable" runat="server" /></table>
<fieldset data-method="UploadCar"><legend>UploadCar</legend>
<label>carID <input name="carID" /></label>
<label>MData <textarea name="MData" data-json="1"></textarea></label>
<label>IDu <input name="IDu" /></label>
<button type="button">UploadCar</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
