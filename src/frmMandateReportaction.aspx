<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmMandateReportaction.aspx.cs" Inherits="Admin_MF_frmMandateReport" %>
<%@ Register Src="~/UserControls/ClientIdSearchUC.ascx" TagPrefix="uc" TagName="ClientIdSearchUC" %>
<%@ Register Src="~/UserControls/DateTimePickerUC.ascx" TagPrefix="uc" TagName="DateTimePickerUC" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mandate Report</title></head>
<body>
<form id="form1" runat="server">
<h3>Mandate Report</h3>
<asp:Panel ID="ClientSeearch" runat="server">Client Id / <%= strGroupIdText %> <uc:ClientIdSearchUC ID="ClientIdSearchUC" runat="server" /></asp:Panel>
<table>
<tr><td>Bank</td><td><asp:DropDownList ID="ddlBankName" runat="server" /></td>
<td>Mandate Type</td><td><asp:DropDownList ID="ddlMandateType" runat="server" /></td>
<td>Status</td><td><asp:DropDownList ID="ddlOrderStatus" runat="server">
<asp:ListItem Value="" Text="ALL" /><asp:ListItem Text="APPROVED" /><asp:ListItem Text="PENDING" /><asp:ListItem Text="REJECTED" />
</asp:DropDownList></td></tr>
<tr><td>From</td><td><uc:DateTimePickerUC ID="DateTimePickerUCFrom" runat="server" /> <input type="text" id="txtStartTime" runat="server" size="8" /></td>
<td>To</td><td><uc:DateTimePickerUC ID="DateTimePickerUCTo" runat="server" /> <input type="text" id="txtEndTime" runat="server" size="8" /></td>
<td colspan="2"><asp:Button ID="btnsave" runat="server" Text="Search" OnClick="btnsave_Click" />
<asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
<asp:ImageButton ID="imgExcel" runat="server" AlternateText="Export to Excel" OnClick="imgExcel_Click" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" ForeColor="Red" EnableViewState="false" />
<asp:Label ID="lblMsg1" runat="server" /><asp:LinkButton ID="lnkDownloadExcel" runat="server" Text="Download Excel" OnClick="DownloadLog" />
<asp:Label ID="lblMsg2" runat="server" /><asp:LinkButton ID="lnkDownloadRemitt" runat="server" Text="Download Remittance" />
<asp:Label ID="lblMsg3" runat="server" /><asp:LinkButton ID="lnkDownloadDBF" runat="server" Text="Download DBF" OnClick="DownloadLog" />
<asp:Label ID="lblMsg4" runat="server" />
<asp:HiddenField ID="hidDBFPath" runat="server" /><asp:HiddenField ID="hidExcelPath" runat="server" />
<asp:GridView ID="grdMandateReport" runat="server" AllowPaging="true" AutoGenerateColumns="false" DataKeyNames="nId"
  EmptyDataText="No mandates found." OnPageIndexChanging="grdMandateReport_PageIndexChanging" OnRowCreated="grdMandateReport_RowCreated"
  OnRowDataBound="grdMandateReport_RowDataBound" OnRowCommand="grdMandateReport_RowCommand">
<Columns>
<asp:TemplateField HeaderText="Download"><ItemTemplate>
<asp:ImageButton ID="DownloadMandate" runat="server" CommandName="Download" AlternateText="Download mandate" OnClick="DownloadMandate_Click" />
</ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="sClientID" HeaderText="Client Id" />
<asp:BoundField DataField="sMandateId" HeaderText="Mandate Id" />
<asp:BoundField DataField="UMRN" HeaderText="UMRN" />
<asp:BoundField DataField="sBankName" HeaderText="Bank" />
<asp:BoundField DataField="sAccountNo" HeaderText="Account No" />
<asp:BoundField DataField="nAmount" HeaderText="Amount" />
<asp:BoundField DataField="MandateType" HeaderText="Mandate Type" />
<asp:BoundField DataField="sStatus" HeaderText="Status" />
<asp:BoundField DataField="dtDate" HeaderText="Date" DataFormatString="{0:dd-MM-yyyy HH:mm}" />
</Columns>
</asp:GridView>
</form>
</body>
</html>
