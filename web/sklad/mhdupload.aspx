<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.mhdupload" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<label>Car <select id="CarSelector" runat="server"></select></label>
<label>Driver <select id="DriverSelector" runat="server"></select></label>
<table><asp:Literal ID="FlavorDataTable" runat="server" /></table>
<fieldset data-method="UploadCar"><legend>UploadCar</legend>
<input type="hidden" name="carID" data-from="[id$=CarSelector]" />
<input type="hidden" name="MData" data-list="input.nm" data-keys="FlavorID=@data-r Count=" />
<input type="hidden" name="IDu" data-from="[id$=DriverSelector]" />
<button type="button">UploadCar</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
