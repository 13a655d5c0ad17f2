<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:DropDownList ID="ddlLvCd" runat="server" />
<asp:DropDownList ID="ddlLvSchm" runat="server" />
<asp:Table ID="tblLvCode" runat="server" Visible="false" />
<asp:Table ID="tblAddLvCode" runat="server" Visible="false" />
<asp:Label ID="lblHeader" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:TextBox ID="txtLeaveCode" runat="server" />
<asp:Button ID="btnSaveLvCode" runat="server" Text="Save Lv Code" OnClick="btnSaveLvCode_Click" />
<asp:Table ID="tblDelLvCode" runat="server" Visible="false" />
<asp:Label ID="lblHeader2" runat="server" />
<asp:Label ID="lblLeaveCode2" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" />
<asp:Button ID="btnDelLvCode" runat="server" Text="Del Lv Code" OnClick="btnDelLvCode_Click" />
</form>
</body>
</html>
