<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.TradePointsPages.SendedRequests" MasterPageFile="~/TradePointsPages/TPMasterPage.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
</asp:Content>
