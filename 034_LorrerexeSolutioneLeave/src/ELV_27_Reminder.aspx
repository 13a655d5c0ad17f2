<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveReminder" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblDept" runat="server" Text="Department" />
<asp:DropDownList ID="ddlDept" runat="server" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblMethod" runat="server" Text="Method" />
<asp:DropDownList ID="ddlMethod" runat="server" OnSelectedIndexChanged="ddlMethod_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="year_end" Text="Year End" /><asp:ListItem Value="year_mid" Text="Year Mid" /><asp:ListItem Value="year_mid_ent" Text="Year Mid with Entitlement" /></asp:DropDownList>
<asp:Label ID="lblPeriod" runat="server" Text="Period" />
<asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlMonth" runat="server" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem><asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList>
<asp:DataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.employee %>' AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="Emp No" DataField="EMP_NO" />
<asp:BoundColumn HeaderText="Name" DataField="EMP_NAME" />
<asp:BoundColumn HeaderText="Alias" DataField="EMP_ALIAS" />
<asp:TemplateColumn HeaderText="Full Entitlement"><ItemTemplate><asp:Label ID="lblFullEntitle" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="B/F"><ItemTemplate><asp:Label ID="lblBF" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Taken"><ItemTemplate><asp:Label ID="lblTaken" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Balance"><ItemTemplate><asp:Label ID="lblBalance" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="E-mail"><ItemTemplate><asp:Label ID="lblEMail" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="E-mail Body"><ItemTemplate><asp:Label ID="lblEMailBody" runat="server" /></ItemTemplate></asp:TemplateColumn>
</Columns></asp:DataGrid>
<asp:Label ID="lblCC" runat="server" Text="CC" />
<asp:TextBox ID="txtCC" runat="server" />
<asp:Button ID="btnSendMail" runat="server" Text="Send Mail" OnClick="btnSendMail_Click" />
<asp:Label ID="lblAction" runat="server" />
</form>
</body>
</html>
