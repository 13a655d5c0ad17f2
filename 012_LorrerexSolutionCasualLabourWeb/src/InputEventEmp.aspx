<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Title="Assign Casual Labour" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.BaseInputEventEmp" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<table>
<tr><td>Shift</td><td><asp:Label ID="lblShift" runat="server" /></td></tr>
<tr><td>Date</td><td><asp:DropDownList ID="ddlDate" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDate_SelectedIndexChanged" /></td></tr>
<tr><td>Emp No</td><td><asp:TextBox ID="txtEmpNo" runat="server" /></td></tr>
<tr><td>Emp Name</td><td><asp:TextBox ID="txtEmpName" runat="server" /></td></tr>
<tr><td>Pax</td><td><asp:Label ID="lblPax" runat="server" /> Total <asp:Label ID="lblTotal" runat="server" /> Balance <asp:Label ID="lblBalance" runat="server" /></td></tr>
</table>
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Button ID="btnSelect" runat="server" Text="Select Employee" OnClientClick="window.open(document.querySelector('[id$=hidUrl]').value); return false;" />
<asp:HiddenField ID="hidUrl" runat="server" /><asp:HiddenField ID="hidCompany" runat="server" />
<asp:HiddenField ID="hidEmpNo" runat="server" /><asp:HiddenField ID="hidEmpName" runat="server" />
<c0:BaseUiDialog ID="udEmpSearch" runat="server" />
<asp:GridView ID="gvRequisition" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCommand="gvRequisition_RowCommand" OnRowDataBound="gvRequisition_RowDataBound"
  OnRowEditing="gvRequisition_RowEditing" OnRowCancelingEdit="gvRequisition_RowCancelingEdit" OnRowUpdating="gvRequisition_RowUpdating" OnRowDeleting="gvRequisition_RowDeleting" />
<asp:Button ID="btnSave" runat="server" Text="Add" OnClick="btnSave_Click" />
<asp:Button ID="btnUpdate" runat="server" Text="Update" OnClick="btnUpdate_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnEmail" runat="server" Text="Email" OnClick="btnEmail_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</asp:Content>
