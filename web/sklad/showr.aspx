<%@ Page Language="C#" AutoEventWireup="true" Inherits="NORDEVIK.sklad.showr" MasterPageFile="~/sklad/Main.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table><asp:Literal ID="FlavorShowData" runat="server" /></table>
<table><asp:Literal ID="ZTableContent" runat="server" /></table>
<asp:Literal ID="ParamContainer" runat="server" />
<asp:Literal ID="DiscusControl" runat="server" />
</asp:Content>
