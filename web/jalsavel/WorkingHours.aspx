<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.WorkingHours" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="TableContent" runat="server" /></table>
<fieldset data-method="UpdateWorkingTime"><legend>UpdateWorkingTime</legend>
<label>Data <textarea name="Data" data-json="1"></textarea></label>
<button type="button">UpdateWorkingTime</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
