<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveSupDoc" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblPeriod" runat="server" Text="Period" />
<asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataGrid ID="DataGrid1" runat="server" OnItemDataBound="DataGrid1_ItemDataBound" AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Received"><ItemTemplate><asp:CheckBox ID="chkSuppDoc" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="Name" DataField="EMP_NAME" />
<asp:BoundColumn HeaderText="Department" DataField="DEPARTMENT_CODE" />
<asp:BoundColumn HeaderText="Leave Code" DataField="LEAVE_CODE" />
<asp:TemplateColumn HeaderText="Status"><ItemTemplate><asp:Label ID="lblStatus" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="Start Date" DataField="START_DATE" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundColumn HeaderText="End Date" DataField="END_DATE" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundColumn HeaderText="Day" DataField="DAY" />
<asp:BoundColumn HeaderText="AM/PM" DataField="AMPM" />
<asp:TemplateColumn HeaderText="Send Reminder"><ItemTemplate><asp:CheckBox ID="chkSentEmail" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Document No"><ItemTemplate><asp:TextBox ID="txtDocId" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="ID" DataField="ID" />
<asp:BoundColumn HeaderText="Emp No" DataField="EMPCODE" />
</Columns></asp:DataGrid>
<asp:Button ID="btnSend" runat="server" Text="Send Reminder" OnClick="btnSent_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
