<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.CurrentApprovalFlow" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<input type="hidden" id="hidFilePath" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Employee" PageName="Current Approval Flow" />
<div id="divTop" runat="server">
Flow Group <asp:DropDownList ID="ddlFlowGroup" runat="server" DataTextField="sFlowGroupDesc" DataValueField="sFlowGroup" OnSelectedIndexChanged="ddlFlowGroup_SelectedIndexChanged" AutoPostBack="true" />
Query <asp:DropDownList ID="ddlQuery" runat="server" DataTextField="sQueryDesc" DataValueField="sQueryCode" OnSelectedIndexChanged="ddlQuery_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
<div id="divAnchor" runat="server"></div>
<asp:CheckBox ID="chkDuplicate" runat="server" OnCheckedChanged="chkDuplicate_CheckedChanged" AutoPostBack="true" Text="Duplicate flows only" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
Search <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Text="Emp No" Value="EMP_NO" /><asp:ListItem Text="Name" Value="EMP_NAME" /></asp:DropDownList>
<asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:GridView ID="gvApproval" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvApproval_RowDataBound" OnRowDeleting="gvApproval_RowDeleting" OnRowUpdating="gvApproval_RowUpdating" OnRowCancelingEdit="gvApproval_RowCancelingEdit" OnRowEditing="gvApproval_RowEditing" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbRow" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:CommandField ShowEditButton="true" />
<asp:BoundField DataField="FLOW_GROUP" HeaderText="Flow Group" ReadOnly="true" />
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level"><ItemTemplate><asp:Label ID="lblLevel" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Supervisor"><ItemTemplate><asp:Label ID="lblSup" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlSup" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Stand In"><ItemTemplate><asp:Label ID="lblStandIn" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandIn" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Query"><ItemTemplate><asp:Label ID="lblQuery" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" /></div>
<div id="divBottom" runat="server" visible="false">
<div id="divUploadData" runat="server">Excel file <input type="file" id="UploadFile" runat="server" />
<asp:Button ID="btnUploadFile" runat="server" Text="Upload File" OnClick="btnUploadFile_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
<asp:Button ID="btnPreviewData" runat="server" Text="Preview" OnClick="btnPreviewData_Click" Visible="false" /></div>
<div id="divSaveData" runat="server"><lx:TSButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<lx:TSButton ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></div>
<div id="divPreviewData" runat="server" visible="false">
<asp:DataGrid ID="dtgPreview" runat="server" /></div></div>
</form>
</body>
</html>
