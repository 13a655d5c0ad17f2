<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Tools.EmployeeDetailSearch" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Employee Search</title></head>
<body>
<form id="form1" runat="server">
    <asp:Panel ID="pnlSmartSearch" runat="server">
        <asp:DropDownList ID="ddlSearchBy" runat="server" /> <asp:TextBox ID="txtKeyWord" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    </asp:Panel>
    <asp:Panel ID="pnlAdvacedSearch" runat="server">
        <div id="divCrossDb" runat="server"><asp:CheckBox ID="chkCrossDB" runat="server" Text="All databases" /></div>
        <table><tr>
            <td id="tdCompany" runat="server"><asp:Label ID="lblCompany" runat="server" Text="Company" /> <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" /></td>
            <td><asp:Label ID="lblFilterBy" runat="server" Text="Filter by" /> <asp:DropDownList ID="ddlFilterBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" /></td>
            <td id="tdFilter" runat="server"><asp:Label ID="lblFilter1" runat="server" /> <asp:DropDownList ID="ddlFilter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged" />
                <asp:DropDownList ID="ddlFilter1" runat="server" /></td>
        </tr></table>
    </asp:Panel>
    <lw:CustomGridView ID="gvData" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnRowDataBound="gvData_RowDataBound" />
    <lw:CustomGridView ID="tempGV" runat="server" AutoGenerateColumns="false" Visible="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkChk" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </lw:CustomGridView>
    <uc:CustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
    <asp:Button ID="btnSelect" runat="server" Text="Select" />
    <asp:HiddenField ID="hidMultiCodes" runat="server" /><asp:HiddenField ID="hidMultiDescs" runat="server" />
    <asp:HiddenField ID="hidValCtrlName" runat="server" /><asp:HiddenField ID="hidTxtCtrlName" runat="server" />
    <asp:HiddenField ID="hidCallCodeControl" runat="server" />
</form>
</body>
</html>
