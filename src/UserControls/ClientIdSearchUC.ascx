<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ClientIdSearchUC.ascx.cs" Inherits="UserControls_ClientIdSearchUC" %>
<asp:TextBox ID="txtClientId" runat="server" MaxLength="20" />
<asp:DropDownList ID="ddlGroupId" runat="server" />
