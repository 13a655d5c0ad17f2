<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveSwapCal" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<table id="Table2" runat="server"></table>
Employee <asp:DropDownList ID="ddlEmpNo1" runat="server" />
Swap With <asp:DropDownList ID="ddlEmpNo2" runat="server" />
Date <lx:WebDateChooser ID="wdcDate1" runat="server" />
Swap Date <lx:WebDateChooser ID="wdcDate2" runat="server" />
Reason <asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnView" runat="server" Text="View" OnClick="btnView_Click" />
<asp:HiddenField ID="hfEmp1DeptCode" runat="server" />
<asp:HiddenField ID="hidEmp1State" runat="server" />
<asp:HiddenField ID="hidEmp2State" runat="server" />
<table><tr id="trStatus" runat="server"><td>
<table id="Table3" runat="server"></table>
<table id="Table4" runat="server"></table>
<asp:Label ID="lblMemo" runat="server" />
<asp:Label ID="lblStatus" runat="server" />
<asp:Label ID="lblEmpName1" runat="server" />
<asp:Label ID="lblEmpName2" runat="server" />
<asp:Label ID="lblDate1Status" runat="server" />
<asp:Label ID="lblEmpWork1" runat="server" />
<asp:Label ID="lblSwapWork1" runat="server" />
<asp:Label ID="lblDate2Status" runat="server" />
<asp:Label ID="lblEmpWork2" runat="server" />
<asp:Label ID="lblSwapWork2" runat="server" />
<asp:Label ID="lblSupNote" runat="server" Text="Supervisor" />
<asp:Label ID="lblSupList" runat="server" />
<asp:Label ID="lblReasonText" runat="server" Text="Reason" />
<asp:Label ID="lblReason" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<asp:Label ID="lblSwapSign1" runat="server" /></td></tr></table>
</form>
</body>
</html>
