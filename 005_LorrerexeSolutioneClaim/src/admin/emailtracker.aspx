<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailTracker" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server">
Trans No <asp:TextBox ID="txtTransNo" runat="server" />
From <asp:DropDownList ID="ddlEmailFrom" runat="server" DataTextField="EMP_NAME" DataValueField="EMAIL" />
To <asp:DropDownList ID="ddlEmailTo" runat="server" DataTextField="EMP_NAME" DataValueField="EMAIL" />
Queued (From / To) <lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<lx:TSButton ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
</div>
<div id="divData" runat="server" visible="false">
<lx:TSButton ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</div>
<div id="divTable" runat="server" visible="false">
<asp:DataGrid ID="dgEmailTracker" runat="server" AutoGenerateColumns="false" OnItemCommand="dgEmailTracker_ItemCommand"><Columns>
<asp:TemplateColumn HeaderText="Mail ID"><ItemTemplate> <asp:LinkButton ID="lbtnMailId" runat="server" CommandName="ViewMail" Text='<%# Eval("MAIL_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="Trans No" DataField="ESCALATOR_SUPERVISOR_CODE" />
<asp:BoundColumn HeaderText="From" DataField="MAIL_FROM" />
<asp:BoundColumn HeaderText="To" DataField="MAIL_TO" />
<asp:BoundColumn HeaderText="Subject" DataField="MAIL_SUBJECT" />
<asp:BoundColumn HeaderText="Queued On" DataField="QUEUE_ON" />
<asp:BoundColumn HeaderText="Sent On" DataField="SEND_ON" />
<asp:ButtonColumn CommandName="Resend" Text="Resend" />
</Columns></asp:DataGrid>
</div>
<div id="divDisplay" runat="server" visible="false">
Mail ID <asp:Label ID="lblMailId" runat="server" />
From <asp:Literal ID="litFrom" runat="server" />
To <asp:TextBox ID="txtTo" runat="server" />
<table><tr id="trEmailCc" runat="server"><td>Cc <asp:TextBox ID="txtCc" runat="server" /></td></tr></table>
Queued On <asp:Literal ID="litQueueOn" runat="server" />
Sent On <asp:Literal ID="litSendOn" runat="server" />
Subject <asp:Literal ID="litSubject" runat="server" />
<asp:Panel ID="pnlContent" runat="server" />
</div>
</form>
</body>
</html>
