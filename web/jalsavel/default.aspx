<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel._default" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="RqItemsContainer" runat="server" />
</asp:Content>
