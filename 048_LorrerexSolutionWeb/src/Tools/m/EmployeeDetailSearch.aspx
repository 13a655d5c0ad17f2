<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/m/Flatty.Master" Inherits="Lorrerex.Solution.Web.Tools.m.EmployeeDetailSearch" Title="Employee Search" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<script type="text/javascript">
    // Picking an employee hands the number and name to the opener's control (the code calls these by name).
    function setEmpInfo(empNo, empName, ctrl) { try { parent.setEmpInfo(empNo, empName, ctrl); } catch (e) { } if (typeof CloseDialog == 'function') CloseDialog(); }
    function SetDivClass(id, css) { document.getElementById(id).className = css; }
    function MultiSelect(id, css, ctrl, empNo, empName, chkId) { var chk = document.getElementById(chkId); chk.checked = !chk.checked; document.getElementById(id).className = css + (chk.checked ? ' list-group-item-success' : ''); }
    function SelectRows() { }
</script>
    <asp:HiddenField ID="hidValCtrlName" runat="server" /><asp:HiddenField ID="hidTxtCtrlName" runat="server" />
    <asp:HiddenField ID="hidCallCodeControl" runat="server" />
    <asp:HiddenField ID="hidMultiCodes" runat="server" /><asp:HiddenField ID="hidMultiDescs" runat="server" />
    <asp:TextBox ID="txtSearch" runat="server" />
    <div id="divCrossDb" runat="server"><asp:CheckBox ID="chkCrossDB" runat="server" Text="All databases" /></div>
    <asp:LinkButton ID="btnSelect" runat="server" Text="Select" />
    <div id="dvContent" runat="server">
        <asp:ListView ID="lvEmployee" runat="server" OnItemDataBound="lvEmployee_ItemDataBound">
            <LayoutTemplate><div class="list-group"><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></div></LayoutTemplate>
            <ItemTemplate>
                <div id="dvEmp" runat="server" class="list-group-item"><asp:HyperLink ID="hlEmp" runat="server" NavigateUrl="#">
                    <asp:CheckBox ID="chkChk" runat="server" style="display:none" />
                    <asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /> <asp:Label ID="lblEmpName" runat="server" Text='<%# Eval("EMP_NAME") %>' />
                    <asp:Label ID="lblVal1" runat="server" /> <asp:Label ID="lblVal2" runat="server" /> <asp:Label ID="lblVal3" runat="server" /></asp:HyperLink></div>
            </ItemTemplate>
            <EmptyDataTemplate>No Record!</EmptyDataTemplate>
        </asp:ListView>
    </div>
</asp:Content>
