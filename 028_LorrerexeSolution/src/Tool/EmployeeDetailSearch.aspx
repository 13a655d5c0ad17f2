<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Tool.EmployeeDetailSearch" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript">
    // The keyword box's watermark (the code attaches these to txtKeyWord with its "Type to search" text).
    function OnFocus(id, text) { var t = document.getElementById(id); if (t.value == text) t.value = ''; t.className = 'normal'; }
    function OnBlur(id, text) { var t = document.getElementById(id); if (t.value == '') { t.value = text; t.className = 'watermark'; } }
    // A row picked (the code's setEmpInfo(no, name, call_control_name)): handed to the opening page's setEmpInfo<call_control_name>, if any.
    function setEmpInfo(empNo, empName, ctrl) { var w = window.opener || parent; if (w != window && w['setEmpInfo' + ctrl]) w['setEmpInfo' + ctrl](empNo, empName); }
</script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManagerDtlSearch" runat="server" ScriptMode="Release" />
<table><tr id="trDetailsSearch" runat="server"><td></td></tr></table>
<asp:HiddenField ID="hidCallCodeControl" runat="server" />
<asp:Panel ID="pnlSmartSearch" runat="server" />
Search By <asp:DropDownList ID="ddlSearchBy" runat="server">
<asp:ListItem Value="EMP_NAME" Text="Name" /><asp:ListItem Value="EMP_NO" Text="Emp No" /><asp:ListItem Value="NEW_IC" Text="IC No" />
</asp:DropDownList>
<asp:TextBox ID="txtKeyWord" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Panel ID="pnlAdvacedSearch" runat="server" />
<table><tr id="trDatabase" runat="server" visible="false"><td><asp:Label ID="lblDatabase" runat="server" Text="Database" /></td>
<td><asp:DropDownList ID="ddlDatabase" runat="server" OnSelectedIndexChanged="ddlDatabase_SelectedIndexChanged" AutoPostBack="true" /></td></tr>
<tr id="trCodeFilter" runat="server"><td><asp:Label ID="lbl" runat="server" Text="Company" /></td>
<td><asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblFilterBy" runat="server" Text="Filter By" />
<asp:DropDownList ID="ddlFilterBy" runat="server" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlFilter" runat="server" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:UpdatePanel ID="upnlGrid" runat="server"><ContentTemplate>
<asp:Label ID="lblHeadEmpNo" runat="server" />
<asp:Label ID="lblHeadEmpName" runat="server" />
<table><tr><td id="tdEmpAlias" runat="server"></td></tr></table>
<asp:Label ID="lblHeadEmpAlias" runat="server" />
<table><tr><td id="tdEmpIc" runat="server"></td></tr></table>
<asp:Label ID="lblHeadEmpIC" runat="server" />
<table><tr><td id="tdOcu" runat="server"></td></tr></table>
<asp:Label ID="lblHeadOcu" runat="server" />
<table><tr><td id="tdJobGrade" runat="server"></td></tr></table>
<asp:Label ID="lblHeadJobGrade" runat="server" />
<table><tr><td id="tdHirdDate" runat="server"></td></tr></table>
<asp:Label ID="lblHeadHiredDate" runat="server" />
<asp:DataGrid ID="grdEmployees" runat="server" OnItemDataBound="grdEmployees_ItemDataBound" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" Text='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="EMP_ALIAS" HeaderText="Alias" Visible="false" />
<asp:BoundColumn DataField="NEW_IC" HeaderText="IC No" />
<asp:TemplateColumn HeaderText="Occupation"><ItemTemplate><asp:Label ID="lblOccupation" runat="server" Text='<%# Eval("OCCUPATION_CODE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Job Grade"><ItemTemplate><asp:Label ID="lblJobGrade" runat="server" Text='<%# Eval("JOB_GRADE_CODE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="HIRED_DATE" HeaderText="Hired Date" DataFormatString="{0:dd/MM/yyyy}" />
</Columns>
</asp:DataGrid>
<asp:Label ID="lblTotal" runat="server" />
<asp:Label ID="valRecordMsg" runat="server" />
<asp:Label ID="lblPageSize" runat="server" Text="Page Size" />
<asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true">
<asp:ListItem Value="10" /><asp:ListItem Value="20" /><asp:ListItem Value="50" />
</asp:DropDownList>
<asp:Button ID="btnFirst" runat="server" Text="First" OnClick="btnFirst_Click" />
<asp:Button ID="btnPrevious" runat="server" Text="Previous" OnClick="btnPrevious_Click" />
<asp:Label ID="lblPage" runat="server" Text="Page" />
<asp:DropDownList ID="ddlPageIndex" runat="server" OnSelectedIndexChanged="ddlPageIndex_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblOf" runat="server" Text="of" />
<asp:Label ID="valPageCount" runat="server" />
<asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" />
<asp:Button ID="btnLast" runat="server" Text="Last" OnClick="btnLast_Click" />
</ContentTemplate><Triggers><asp:AsyncPostBackTrigger ControlID="btnSearch" EventName="Click" /></Triggers></asp:UpdatePanel>
</form>
</body>
</html>
