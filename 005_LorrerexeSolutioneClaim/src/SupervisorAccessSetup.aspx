<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SupervisorAccessSetup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Supervisor Access Setup" />
<div id="divTop" runat="server"></div>
<asp:RadioButtonList ID="rdbAccess" runat="server"><asp:ListItem Text="Supervisors cannot edit" Value="0" /><asp:ListItem Text="All supervisors can edit" Value="1" /><asp:ListItem Text="Selected supervisors can edit" Value="2" /></asp:RadioButtonList>
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<div id="divGrid" runat="server">
<asp:GridView ID="gvAccess" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="AUTOID"><Columns>
<asp:BoundField HeaderText="Flow Group" DataField="FLOW_GROUP" />
<asp:BoundField HeaderText="Query" DataField="QUERY" />
<asp:BoundField HeaderText="Level" DataField="LEVEL" />
<asp:BoundField HeaderText="Supervisor" DataField="SUPERVISOR" />
<asp:BoundField HeaderText="Stand-in" DataField="STANDIN" />
<asp:TemplateField HeaderText="Editable"><ItemTemplate><asp:CheckBox ID="chkEditable" runat="server" Checked='<%# Convert.ToString(Eval("EDITABLE")) == "1" || Convert.ToString(Eval("EDITABLE")) == "True" %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
</div>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnSave" runat="server" OnClick="btnSave_Click" Text="Save" />
<asp:GridView ID="gvApprover" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvApprover_RowDataBound"><Columns>
<asp:TemplateField HeaderText="Approver"><ItemTemplate><asp:Label ID="lblApprover" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Editable"><ItemTemplate><asp:CheckBox ID="cbRow" runat="server" Checked='<%# Convert.ToString(Eval("EDITABLE")) == "1" || Convert.ToString(Eval("EDITABLE")) == "True" %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager2" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnSaveApprover" runat="server" OnClick="btnSaveApprover_Click" Text="Save" />
</form>
</body>
</html>
