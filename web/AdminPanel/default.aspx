<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.AdminPanel.Default" MasterPageFile="~/AdminPanel/AdminPanel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UsersCount" runat="server"></div>
<div id="datacollection" runat="server"></div>
</asp:Content>
