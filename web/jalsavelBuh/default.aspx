<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.jalsavelBuh._default" MasterPageFile="~/jalsavelBuh/mhdbuh.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="TableReport" runat="server" />
</asp:Content>
