<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.DefineDefaultFlow" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Define Default Flow" />
<div id="divTop" runat="server">
<lx:TSButton ID="btnProcessApproval" runat="server" Text="Process Approval" />
<lx:TSButton ID="btnClearExistingFlow" runat="server" OnClick="btnClearExistingFlow_Click" Text="Clear Existing Flow" />
Flow Group <asp:DropDownList ID="ddlFlowGroup" runat="server" DataTextField="sFlowGroupDesc" DataValueField="sFlowGroup" AutoPostBack="true" />
<asp:Button ID="btnNewFlowGroup" runat="server" CommandName="FLOWGROUP" OnClick="btnNewFlowGroup_Click" Text="New" />
<asp:Button ID="btnEditNewFlowGroup" runat="server" CommandName="UPDATEFLOW" OnClick="btnEditNewFlowGroup_Click" Text="Edit" />
<asp:Button ID="btnDeleteFlow" runat="server" OnClick="btnDeleteFlow_Click" Text="Delete" />
Query <asp:DropDownList ID="ddlQuery" runat="server" DataTextField="sQueryDesc" DataValueField="sQueryCode" AutoPostBack="true" />
<asp:Button ID="btnNewQuery" runat="server" CommandName="QUERY" OnClick="btnNewQuery_Click" Text="New" />
<asp:Button ID="btnEditNewQuery" runat="server" CommandName="UPDATEQUERY" OnClick="btnEditNewQuery_Click" Text="Edit" />
<asp:Button ID="btnDeleteQuery" runat="server" OnClick="btnDeleteQuery_Click" Text="Delete" />
<asp:DataGrid ID="dgFlowGrid" runat="server" AutoGenerateColumns="false" OnEditCommand="dgFlowGrid_Edit" OnDeleteCommand="dgFlowGrid_Delete" OnCancelCommand="dgFlowGrid_Cancel" OnUpdateCommand="dgFlowGrid_Update" OnItemDataBound="dgFlowGrid_ItemDataBound"><Columns>
<asp:EditCommandColumn EditText="Edit" UpdateText="Update" CancelText="Cancel" />
<asp:ButtonColumn CommandName="Delete" Text="Delete" />
</Columns></asp:DataGrid>
<asp:Button ID="btnFlowAddRow" runat="server" OnClick="btnFlowAddRow_Click" Text="Add Row" />
<asp:DataGrid ID="dgQueryGrid" runat="server" AutoGenerateColumns="false" OnEditCommand="dgQueryGrid_Edit" OnDeleteCommand="dgQueryGrid_Delete" OnCancelCommand="dgQueryGrid_Cancel" OnUpdateCommand="dgQueryGrid_Update" OnItemDataBound="dgQueryGrid_ItemDataBound"><Columns>
<asp:EditCommandColumn EditText="Edit" UpdateText="Update" CancelText="Cancel" />
<asp:ButtonColumn CommandName="Delete" Text="Delete" />
</Columns></asp:DataGrid>
<asp:Button ID="btnQueryAddRow" runat="server" OnClick="btnQueryAddRow_Click" Text="Add Row" /></div>
<div id="divBottom" runat="server" visible="false">
<asp:Literal ID="litText" runat="server" />
Code <asp:TextBox ID="txtCode" runat="server" />
Description <asp:TextBox ID="txtDesc" runat="server" />
<asp:Button ID="btnSaveCode" runat="server" OnClick="btnSaveCode_Click" Text="Save" />
<asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" Text="Cancel" /></div>
<div id="divConfirm" style="display:none"><asp:CheckBox ID="cbProcessExisting" runat="server" Visible="false" />
<asp:Label ID="lbl" runat="server" Text="Give the query's employees this flow group's approval flow?" />
<asp:Button ID="btnConfirm" runat="server" OnClick="btnConfirm_Click" Text="Confirm" />
<input type="button" id="btnClose" value="Close" onclick="document.getElementById('divConfirm').style.display = 'none';" /></div>
</form>
</body>
</html>
