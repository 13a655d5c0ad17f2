<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Title="Assign Casual Labour" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.BaseInputEventEmp" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content0" ContentPlaceHolderID="head" runat="server">
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
</asp:Content>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<script type="text/javascript">
    // Select Employee opens the search (hidUrl: call_control_name _EmpInfo, closedialog closeUiEmployee) in the dialog;
    // the search reads the picked workers here and hands them back, and Add saves them (hidEmpNo).
    function openUiEmployee() { $OpenDialog('<%= udEmpSearch.ClientID %>', { url: document.getElementById('<%= hidUrl.ClientID %>').value }); return false; }
    function closeUiEmployee() { $CloseDialog('<%= udEmpSearch.ClientID %>'); }
    function getSelectedValues_EmpInfo() { return document.getElementById('<%= hidEmpNo.ClientID %>').value; }
    function getSelectedDescs_EmpInfo() { return document.getElementById('<%= hidEmpName.ClientID %>').value; }
    function setEmpInfo_EmpInfo(codes, descs) {
        document.getElementById('<%= hidEmpNo.ClientID %>').value = codes;
        document.getElementById('<%= hidEmpName.ClientID %>').value = descs;
    }
</script>
<table>
<tr><td>Shift</td><td><asp:Label ID="lblShift" runat="server" /></td></tr>
<tr><td>Date</td><td><asp:DropDownList ID="ddlDate" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDate_SelectedIndexChanged" /></td></tr>
<tr><td>Emp No</td><td><asp:TextBox ID="txtEmpNo" runat="server" /></td></tr>
<tr><td>Emp Name</td><td><asp:TextBox ID="txtEmpName" runat="server" /></td></tr>
<tr><td>Pax</td><td><asp:Label ID="lblPax" runat="server" /> Total <asp:Label ID="lblTotal" runat="server" /> Balance <asp:Label ID="lblBalance" runat="server" /></td></tr>
</table>
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Button ID="btnSelect" runat="server" Text="Select Employee" OnClientClick="return openUiEmployee();" />
<asp:HiddenField ID="hidUrl" runat="server" /><asp:HiddenField ID="hidCompany" runat="server" />
<asp:HiddenField ID="hidEmpNo" runat="server" /><asp:HiddenField ID="hidEmpName" runat="server" />
<c0:UiDialog ID="udEmpSearch" runat="server" Title="Select Employee" Url="../Tools/EmployeeDetailSearch.aspx" />
<asp:GridView ID="gvRequisition" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCommand="gvRequisition_RowCommand" OnRowDataBound="gvRequisition_RowDataBound"
  OnRowEditing="gvRequisition_RowEditing" OnRowCancelingEdit="gvRequisition_RowCancelingEdit" OnRowUpdating="gvRequisition_RowUpdating" OnRowDeleting="gvRequisition_RowDeleting" />
<asp:Button ID="btnSave" runat="server" Text="Add" OnClick="btnSave_Click" />
<asp:Button ID="btnUpdate" runat="server" Text="Update" OnClick="btnUpdate_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnEmail" runat="server" Text="Email" OnClick="btnEmail_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</asp:Content>
