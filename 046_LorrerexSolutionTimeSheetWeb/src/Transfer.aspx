<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseTransfer" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payroll Transfer</title>
<script type="text/javascript">
    // The grid header's Transfer? box (BaseTransfer.BindData): ticks or clears every row box whose id holds the name (cbrow).
    function CheckAllInDataGrid(name, checked) {
        var boxes = document.getElementsByTagName('input');
        for (var i = 0; i < boxes.length; i++) if (boxes[i].type == 'checkbox' && boxes[i].id.indexOf(name) >= 0) boxes[i].checked = checked;
    }
</script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<table>
<tr><td>Pay Period</td><td><c0:UiDatePicker ID="wdcPayPeriod" runat="server" /> <asp:DropDownList ID="ddlPayCycle" runat="server" /></td></tr>
<tr><td>Date</td><td><c0:UiDatePicker ID="wdcDateFrom" runat="server" AutoPostBack="true" /> - <c0:UiDatePicker ID="wdcDateTo" runat="server" AutoPostBack="true" /></td></tr>
<tr><td>Company</td><td><c0:BaseUiMultiSelect ID="ddlCompany" runat="server" /></td></tr>
<tr><td>Category</td><td><c0:BaseUiMultiSelect ID="ddlCategory" runat="server" /></td></tr>
<tr><td>Department</td><td><c0:BaseUiMultiSelect ID="ddlDepartment" runat="server" /></td></tr>
<tr><td>Section</td><td><c0:BaseUiMultiSelect ID="ddlSection" runat="server" /></td></tr>
<tr><td>Cost Centre</td><td><c0:BaseUiMultiSelect ID="ddlCostCentre" runat="server" /></td></tr>
<tr><td>Work Group</td><td><c0:BaseUiMultiSelect ID="ddlWorkGroup" runat="server" /></td></tr>
<tr><td>Employee</td><td><c0:BaseUiMultiSelect ID="ddlEmployee" runat="server" />
<asp:RadioButtonList ID="rblOrderBy" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblOrderBy_SelectedIndexChanged"><asp:ListItem Value="EmpNo" Selected="True">Emp No</asp:ListItem><asp:ListItem Value="EmpName">Name</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>Pay Type</td><td><c0:BaseUiMultiSelect ID="ddlPayType" runat="server" /></td></tr>
<tr><td>Query</td><td><asp:DropDownList ID="ddlQuery" runat="server" DataTextField="QueryName" DataValueField="QueryName" /></td></tr>
<tr><td>Search</td><td><asp:DropDownList ID="ddlSearch" runat="server" DataTextField="EMP_NO" DataValueField="EMP_NO" /></td></tr>
</table>
<asp:CheckBox ID="cbUpdatePayPeriod" runat="server" Text="Update pay period" />
<asp:CheckBox ID="cbRate" runat="server" Text="OT L/C" />
<asp:CheckBox ID="cbIsExcludeTermination" runat="server" Text="Exclude terminated" />
<asp:Button ID="btnCalculate" runat="server" Text="Calculate" OnClick="btnCalculate_Click" />
<asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="btnPreview_Click" />
<asp:Button ID="btnTransfer" runat="server" Text="Transfer" OnClick="btnTransfer_Click" />
<asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
<c0:UiDialog ID="UiDialogTransfer" runat="server" ConfirmDialog="true" HtmlContent="Transfer the selected records?" />
<c0:UiDialog ID="UiDialogClear" runat="server" ConfirmDialog="true" HtmlContent="Clear the transfer cache?" />
<asp:GridView ID="gvTransfer" runat="server" AutoGenerateColumns="false" />
</form>
</body>
</html>
