<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseJobSheet" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid" Assembly="Lorrerex.Solution.TimeSheet.Web.Base" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:Label ID="valEmpNo" runat="server" /> <asp:Label ID="valDate" runat="server" />
<asp:Literal ID="litLabel" runat="server" /> <asp:Literal ID="litHours" runat="server" />
<c1:JobSheetGrid ID="jobsheetGrid" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnAverage" runat="server" Text="Average" OnClick="btnAverage_Click" />
<asp:Button ID="btnUpdate" runat="server" Text="Update" OnClick="btnUpdate_Click" />
<asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
<fieldset id="fsCopy" runat="server"><asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" /><asp:Label ID="lblMessageCopy" runat="server" /></fieldset>
<asp:HiddenField ID="hidSave" runat="server" />
<asp:HiddenField ID="hidStatus" runat="server" />
<asp:Label ID="lblMessage" runat="server" />
</form>
</body>
</html>
