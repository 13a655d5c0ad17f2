<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailTracker" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server"></div>
Trans No <asp:TextBox ID="txtTransNo" runat="server" />
From <asp:DropDownList ID="ddlEmailFrom" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" />
To <asp:DropDownList ID="ddlEmailTo" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<lx:TSButton ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<div id="divData" runat="server"></div>
<lx:TSButton ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
<div id="divTable" runat="server"></div>
<asp:DataGrid ID="dgEmailTracker" runat="server" OnItemCommand="dgEmailTracker_ItemCommand" />
<div id="divDisplay" runat="server"></div>
<asp:Label ID="lblMailId" runat="server" />
<asp:Literal ID="litFrom" runat="server" />
<asp:TextBox ID="txtTo" runat="server" />
<table><tr id="trEmailCc" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtCc" runat="server" />
<asp:Literal ID="litQueueOn" runat="server" />
<asp:Literal ID="litSendOn" runat="server" />
<asp:Literal ID="litSubject" runat="server" />
<asp:Panel ID="pnlContent" runat="server" />
</form>
</body>
</html>
