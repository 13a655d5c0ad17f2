<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailRouteSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server">
Flow Group <asp:DropDownList ID="ddlFlowGroup" runat="server" DataTextField="sFlowGroupDesc" DataValueField="sFlowGroup" />
Query <asp:DropDownList ID="ddlQuery" runat="server" DataTextField="sQueryDesc" DataValueField="sQueryCode" />
Event <asp:DropDownList ID="ddlEvent" runat="server" DataTextField="NAME" DataValueField="ID" />
<asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="Search" />
<asp:GridView ID="gvEmailRoute" runat="server" AutoGenerateColumns="false" DataKeyNames="iEmailRouteID,iDefaultFlowFID" OnRowEditing="gvEmailRoute_RowEditing" OnRowDataBound="gvEmailRoute_RowDataBound" OnRowCancelingEdit="gvEmailRoute_RowCancelingEdit" OnRowUpdating="gvEmailRoute_RowUpdating" OnRowDeleting="gvEmailRoute_RowDeleting"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:BoundField HeaderText="Level" DataField="iLevel" ReadOnly="true" />
<asp:TemplateField HeaderText="E-mail Alert"><ItemTemplate><asp:Label ID="lblEmailAlert" runat="server" Text='<%# Eval("bEmailAlert") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkEmailAlert" runat="server" Checked='<%# Convert.ToBoolean(Eval("bEmailAlert")) %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To Applicant"><ItemTemplate><asp:Label ID="lblRouteToApplicant" runat="server" Text='<%# Eval("bRouteToApp") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkRouteToApplicant" runat="server" Checked='<%# Convert.ToBoolean(Eval("bRouteToApp")) %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To Previous Level"><ItemTemplate><asp:Label ID="lblRouteToPrev" runat="server" Text='<%# Eval("bRouteToPrevLevel") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkRouteToPrev" runat="server" Checked='<%# Convert.ToBoolean(Eval("bRouteToPrevLevel")) %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To Next Level"><ItemTemplate><asp:Label ID="lblRouteToNext" runat="server" Text='<%# Eval("bRouteToNextLevel") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkRouteToNext" runat="server" Checked='<%# Convert.ToBoolean(Eval("bRouteToNextLevel")) %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnCreateRoute" runat="server" Text="Create Route" OnClick="btnCreateRoute_Click" />
</div>
</form>
</body>
</html>
