<%@ Page Language="C#" EnableEventValidation="false" Inherits="Lorrerex.eSolution.eClaim.EmailCcRouteSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
<script type="text/javascript">
// The claim types of the chosen flow group come from the page's GetClaimType method; its first item carries the flow group list's id.
function OnChange(id) {
  PageMethods.GetClaimType(document.getElementById(id).value, id, function (list) {
    var ddl = document.getElementById(list[0].sCode.replace('ddlFlowGroup', 'ddlClaimType'));
    ddl.options.length = 0;
    for (var i = 1; i < list.length; i++) ddl.options.add(new Option(list[i].sDesc || '', list[i].sCode || ''));
  });
}
</script>
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server">
<asp:GridView ID="gvEmailCcRoute" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowEditing="gvEmailCcRoute_RowEditing" OnRowDataBound="gvEmailCcRoute_RowDataBound" OnRowCancelingEdit="gvEmailCcRoute_RowCancelingEdit" OnRowUpdating="gvEmailCcRoute_RowUpdating" OnRowDeleting="gvEmailCcRoute_RowDeleting"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Flow Group"><ItemTemplate><asp:Label ID="lblFlowGroup" runat="server" Text='<%# Eval("Flow_Group_Desc") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlFlowGroup" runat="server" DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Query"><ItemTemplate><asp:Label ID="lblQuery" runat="server" Text='<%# Eval("Query_Desc") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlQuery" runat="server" DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimDesc" runat="server" Text='<%# Eval("Claim_Type_Desc") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlClaimType" runat="server" DataTextField="DESC" DataValueField="CODE" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Event"><ItemTemplate><asp:Label ID="lblEvent" runat="server" Text='<%# Eval("Event") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlEvent" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="CC Group"><ItemTemplate><asp:Label ID="lblCcGroup" runat="server" Text='<%# Eval("Group_Name") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlCcGroup" runat="server" DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
</form>
</body>
</html>
