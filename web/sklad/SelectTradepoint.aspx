<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.SelectTradepoint" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="TradePointSelector" runat="server"></select>
<button type="button" onclick="location = 'Skladrequest.aspx?tp=' + this.previousElementSibling.value">OK</button>
</asp:Content>
