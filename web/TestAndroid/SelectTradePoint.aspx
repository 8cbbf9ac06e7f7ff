<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.TestAndroid.SelectTradePoint" MasterPageFile="~/TestAndroid/MainMasterPage.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<select id="TradePointSelector" runat="server"></select>
<button type="button" onclick="location = 'default.aspx?tpid=' + this.previousElementSibling.value">OK</button>
</asp:Content>
