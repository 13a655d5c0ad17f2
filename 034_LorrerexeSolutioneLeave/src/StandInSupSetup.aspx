<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.StandInSupSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblGlobalSup" runat="server" Text="Stand-In for All" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Button ID="btnSaveAll" runat="server" Text="Save All" OnClick="btnSaveAll_Click" />
<lx:UltraWebGrid ID="UltraWebGrid1" runat="server" DataSource='<%# dataSet11.employee %>' DisplayLayout-AllowUpdateDefault="Yes"><Columns>
<igtbl:UltraGridColumn Key="stin" HeaderText="Stand-In (Emp No)" />
<igtbl:UltraGridColumn Key="emp_no" HeaderText="Emp No" />
<igtbl:UltraGridColumn Key="EMP_NAME" HeaderText="Name" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE" HeaderText="Supervisor" Hidden="true" />
</Columns></lx:UltraWebGrid>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</form>
</body>
</html>
