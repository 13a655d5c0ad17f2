<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DefineClaimSetting.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.DefineClaimSetting" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Claim Setting" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvClaimSetting" runat="server" OnRowDataBound="gvClaimSetting_RowDataBound" OnRowDeleting="gvClaimSetting_RowDeleting" OnRowUpdating="gvClaimSetting_RowUpdating" OnRowCancelingEdit="gvClaimSetting_RowCancelingEdit" OnRowEditing="gvClaimSetting_RowEditing" AutoGenerateColumns="false" DataKeyNames="ID,CODE"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:BoundField DataField="CODE" HeaderText="Code" ReadOnly="true" />
<asp:BoundField DataField="DESC" HeaderText="Description" ReadOnly="true" />
<asp:TemplateField HeaderText="Approval Flow"><ItemTemplate><asp:Label ID="lblApprovalFlow" runat="server" Text='<%# Eval("FLOW_GROUP") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlFlowGroup" runat="server" DataSource='<%# DtFlowGroup %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Method"><ItemTemplate><asp:Label ID="lblMethod" runat="server" Text='<%# Eval("METHOD") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlMethod" runat="server" DataSource='<%# DtMethod %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Process Method"><ItemTemplate><asp:Label ID="lblProcessMethod" runat="server" Text='<%# Eval("PROCESS_METHOD") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlProcessMethod" runat="server" DataSource='<%# DtProcessMethod %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:HyperLinkField HeaderText="Additional Setting" Text="Setting" DataNavigateUrlFields="CODE" DataNavigateUrlFormatString="AddClaimSetting.aspx?qryCode={0}" />
</Columns></asp:GridView>
<lx:TSButton ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
<lx:TSButton ID="btnDeleteSetting" runat="server" Text="Delete Setting" OnClick="btnDeleteSetting_Click" />
<asp:RadioButtonList ID="rblType" runat="server" />
</form>
</body>
</html>
