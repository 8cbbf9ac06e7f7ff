<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.WorkingHours" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="TableContent" runat="server" /></table>
<fieldset data-method="UpdateWorkingTime"><legend>UpdateWorkingTime</legend>
<input type="hidden" name="Data" data-list="table tr" data-keys="DayNumber=input[id^=ch]@id|n IsWork=input[id^=ch]:checked StartTimeString=input[id^=st] EndTimeString=input[id^=en]" />
<button type="button">UpdateWorkingTime</button>
<pre class="answer"></pre>
</fieldset>
</asp:Content>
