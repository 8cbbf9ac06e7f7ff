<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.TestAndroid.SendedRequests" MasterPageFile="~/TestAndroid/MainMasterPage.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
</asp:Content>
