<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseShiftSetup" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid" Assembly="Lorrerex.Solution.TimeSheet.Web.Base" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title>
<script type="text/javascript" src="../js/TimeSheet.js"></script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<%-- A row's Save As (CopyShift, js/TimeSheet.js) opens ShiftCopy.aspx in this dialog. --%>
<c0:UiDialog ID="uiDialogCopy" runat="server" Url="about:blank" Title="Save As" DialogWidth="500" DialogHeight="200" />
<asp:Label ID="lblWorkGroup" runat="server" Text="Work Group" AssociatedControlID="ddlWorkGroup" />
<asp:DropDownList ID="ddlWorkGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlWorkGroup_SelectedIndexChanged" />
<%-- Edit opens the selected work group in WorkGroupSetup.aspx in this dialog; saved, it hands back the code (SetValue). --%>
<c0:UiDialog ID="uiDialogWorkGroup" runat="server" Url="about:blank" Title="Work Group" DialogWidth="500" DialogHeight="200" />
<asp:Button ID="btnEditWorkGroup" runat="server" Text="Edit" OnClientClick="$OpenDialog('uiDialogWorkGroup', { url: 'WorkGroupSetup.aspx?id=' + $('#ddlWorkGroup').val() }); return false;" />
<asp:Button ID="btnDeleteWorkGroup" runat="server" Text="Delete" OnClick="btnDeleteWorkGroup_Click" />
<asp:GridView ID="gvShift" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,WORKGROUP,SHIFT,WDAY" OnRowCommand="gvShift_RowCommand" OnRowDataBound="gvShift_RowDataBound" OnRowEditing="gvShift_RowEditing" OnRowDeleting="gvShift_RowDeleting" />
</form>
</body>
</html>
