<%@ Control Language="C#" AutoEventWireup="true" CodeFile="DateTimePickerUC.ascx.cs" Inherits="UserControls_DateTimePickerUC" %>
<asp:TextBox ID="txtDate" runat="server" MaxLength="10" placeholder="dd-mm-yyyy" />
