<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveSuppDocument" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
Document <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="Y" Text="Received" /><asp:ListItem Value="N" Text="Not Received" /></asp:DropDownList>
Month <asp:DropDownList ID="ddlMonth" runat="server" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Received"><ItemTemplate><asp:CheckBox ID="chkSuppDoc" runat="server" EnableViewState="false" /><asp:Label ID="lblSuppDoc" runat="server" Visible="false" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="Name" DataField="Emp_Name" />
<asp:BoundColumn HeaderText="Department" DataField="Department_Code" />
<asp:BoundColumn HeaderText="Leave Code" DataField="Leave_Code" />
<asp:BoundColumn HeaderText="Start Date" DataField="Start_Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundColumn HeaderText="End Date" DataField="End_Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundColumn HeaderText="Day" DataField="Day" />
<asp:TemplateColumn HeaderText="Document Date"><ItemTemplate><lx:WebDateChooser ID="wdcSupDocDate" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Document No"><ItemTemplate><asp:TextBox ID="txtDocId" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Send Reminder"><ItemTemplate><asp:CheckBox ID="chkSentEmail" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="ID" DataField="Id" />
<asp:BoundColumn HeaderText="Reminder Sent On" DataField="SUPPDOC2_SENDDATE" />
<asp:BoundColumn HeaderText="Reminders Sent" DataField="SUPPDOC2_TOTALSEND" />
<asp:BoundColumn HeaderText="AM/PM" DataField="AMPM" />
<asp:BoundColumn HeaderText="Emp No" DataField="Emp_No" />
</Columns></asp:DataGrid>
<asp:Label ID="test" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnSent" runat="server" Text="Send Reminder" OnClick="btnSent_Click" />
<table id="tblBody" runat="server"></table>
</form>
</body>
</html>
