<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.MinForDeliv" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<input type="text" id="MinSumm" runat="server" />
<fieldset data-method="UpdateValue"><legend>UpdateValue</legend>
<label>Value <input name="Value" /></label>
<button type="button">UpdateValue</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
