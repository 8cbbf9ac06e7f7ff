<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavel.SliderEditor" MasterPageFile="~/jalsavel/jalsavel.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
</asp:Content>
