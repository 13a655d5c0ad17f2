<%@ Page Language="C#" Inherits="Lorrerex.eSolution.AuditLog" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="Label3" runat="server" Text="Module" />
<asp:DropDownList ID="ddlModule" runat="server" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="Label1" runat="server" Text="Operation" />
<asp:DropDownList ID="ddlOperation" runat="server" />
<asp:Label ID="Label2" runat="server" Text="Date From" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
to <lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:Label ID="Label4" runat="server" Text="User ID" />
<asp:TextBox ID="txtUserId" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:GridView ID="gvAuditLog" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundField HeaderText="Trans No" DataField="TRNNO" />
<asp:BoundField HeaderText="User ID" DataField="USERID" />
<asp:BoundField HeaderText="Date" DataField="DATE" DataFormatString="{0:yyyy-MM-dd}" />
<asp:BoundField HeaderText="Time" DataField="TIME" />
<asp:BoundField HeaderText="Emp No / Code" DataField="EMPCODE" />
<asp:BoundField HeaderText="Operation" DataField="OPERATION" />
<asp:BoundField HeaderText="Period" DataField="PERIOD" />
<asp:BoundField HeaderText="Cycle" DataField="CYCLE" />
<asp:BoundField HeaderText="Category" DataField="CATEGORY" />
<asp:BoundField HeaderText="Key ID" DataField="KEYID" />
<asp:BoundField HeaderText="Module" DataField="MODULE" />
<asp:BoundField HeaderText="Table" DataField="TABLENAME" />
</Columns>
</asp:GridView>
</form>
</body>
</html>
