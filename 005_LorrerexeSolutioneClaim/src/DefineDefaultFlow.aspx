<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.DefineDefaultFlow" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Define Default Flow" />
<div id="divTop" runat="server"></div>
<lx:TSButton ID="btnProcessApproval" runat="server" />
<lx:TSButton ID="btnClearExistingFlow" runat="server" OnClick="btnClearExistingFlow_Click" />
<asp:DropDownList ID="ddlFlowGroup" runat="server" DataTextField="sFlowGroupDesc" DataValueField="sFlowGroup" />
<asp:Button ID="btnNewFlowGroup" runat="server" OnClick="btnNewFlowGroup_Click" />
<asp:Button ID="btnEditNewFlowGroup" runat="server" OnClick="btnEditNewFlowGroup_Click" />
<asp:Button ID="btnDeleteFlow" runat="server" OnClick="btnDeleteFlow_Click" />
<asp:DropDownList ID="ddlQuery" runat="server" DataTextField="sQueryDesc" DataValueField="sQueryCode" />
<asp:Button ID="btnNewQuery" runat="server" OnClick="btnNewQuery_Click" />
<asp:Button ID="btnEditNewQuery" runat="server" OnClick="btnEditNewQuery_Click" />
<asp:Button ID="btnDeleteQuery" runat="server" OnClick="btnDeleteQuery_Click" />
<asp:DataGrid ID="dgFlowGrid" runat="server" OnEdit="dgFlowGrid_Edit" OnDelete="dgFlowGrid_Delete" OnCancel="dgFlowGrid_Cancel" OnUpdate="dgFlowGrid_Update" OnItemDataBound="dgFlowGrid_ItemDataBound" />
<asp:Button ID="btnFlowAddRow" runat="server" OnClick="btnFlowAddRow_Click" />
<asp:DataGrid ID="dgQueryGrid" runat="server" OnEdit="dgQueryGrid_Edit" OnDelete="dgQueryGrid_Delete" OnCancel="dgQueryGrid_Cancel" OnUpdate="dgQueryGrid_Update" OnItemDataBound="dgQueryGrid_ItemDataBound" />
<asp:Button ID="btnQueryAddRow" runat="server" OnClick="btnQueryAddRow_Click" />
<div id="divBottom" runat="server"></div>
<asp:Literal ID="litText" runat="server" />
<asp:TextBox ID="txtCode" runat="server" />
<asp:TextBox ID="txtDesc" runat="server" />
<asp:Button ID="btnSaveCode" runat="server" OnClick="btnSaveCode_Click" />
<asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" />
<asp:CheckBox ID="cbProcessExisting" runat="server" />
<asp:Label ID="lbl" runat="server" />
<asp:Button ID="btnConfirm" runat="server" OnClick="btnConfirm_Click" />
</form>
</body>
</html>
