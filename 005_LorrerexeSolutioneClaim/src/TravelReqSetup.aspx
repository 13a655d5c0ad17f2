<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TravelReqSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Travel Request Setup" />
<div id="accordion" runat="server"></div>
Travel Request Code <asp:TextBox ID="txtCode" runat="server" />
Description <asp:TextBox ID="txtDescription" runat="server" />
<table><tr id="trApprovalFlow" runat="server"><td>Approval Flow <asp:DropDownList ID="ddlApprovalFlow" runat="server" /></td></tr></table>
Template <asp:DropDownList ID="ddlTemplate" runat="server" />
<asp:Button ID="btnSaveTravelReq" runat="server" Text="Save" OnClick="btnSaveTravelReq_Click" />
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label2" runat="server" Text="Travel Request Items" />
<asp:GridView ID="gvRequestItem" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvRequestItem_RowDataBound" OnRowCancelingEdit="gvRequestItem_RowCancelingEdit" OnRowEditing="gvRequestItem_RowEditing" OnRowUpdating="gvRequestItem_RowUpdating" OnRowDeleting="gvRequestItem_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Expenses"><ItemTemplate><asp:Label ID="lblExpenses" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlExpenses" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Ordering"><ItemTemplate><asp:Label ID="lblOrdering" runat="server" Text='<%# Eval("ORDERING") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtOrdering" runat="server" Text='<%# Eval("ORDERING") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Predefined"><ItemTemplate><asp:Label ID="lblPredefined" runat="server" /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkPredefined" runat="server" Checked='<%# Convert.ToString(Eval("PREDEFINED")) == "True" || Convert.ToString(Eval("PREDEFINED")) == "1" %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Button ID="btn" runat="server" OnClick="btnAddRequestItem_Click" Text="Add" />
<asp:UpdatePanel ID="UpdatePanelExp" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
Travel Expenses Code <asp:TextBox ID="txtExpCode" runat="server" />
Description <asp:TextBox ID="txtExpDesc" runat="server" />
<table><tr id="trTravelExpAppFlow" runat="server"><td>Approval Flow <asp:DropDownList ID="ddlExpApprovalFlow" runat="server" /></td></tr></table>
Template <asp:DropDownList ID="ddlExpTemplate" runat="server" />
<asp:Button ID="btnSaveTravelExp" runat="server" Text="Save" OnClick="btnSaveTravelExp_Click" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label1" runat="server" Text="Travel Expenses Items" />
<asp:GridView ID="gvExpenses" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvExpenses_RowDataBound" OnRowCancelingEdit="gvExpenses_RowCancelingEdit" OnRowEditing="gvExpenses_RowEditing" OnRowUpdating="gvExpenses_RowUpdating" OnRowDeleting="gvExpenses_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Expenses"><ItemTemplate><asp:Label ID="lblExpenses" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlExpenses" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Ordering"><ItemTemplate><asp:Label ID="lblOrdering" runat="server" Text='<%# Eval("ORDERING") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtOrdering" runat="server" Text='<%# Eval("ORDERING") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Predefined"><ItemTemplate><asp:Label ID="lblPredefined" runat="server" /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkPredefined" runat="server" Checked='<%# Convert.ToString(Eval("PREDEFINED")) == "True" || Convert.ToString(Eval("PREDEFINED")) == "1" %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Button ID="btnAddExp" runat="server" OnClick="btnAddExp_Click" Text="Add" />
</form>
</body>
</html>
