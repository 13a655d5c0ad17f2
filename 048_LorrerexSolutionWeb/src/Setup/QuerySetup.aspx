<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.Web.Setup.QuerySetup" Title="Query Setup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
    <asp:Label ID="lblFilter" runat="server" Text="Filter" AssociatedControlID="txtFilter" /> <asp:TextBox ID="txtFilter" runat="server" />
    <%-- The query builder opens in a dialog: its Save closes it through this page's $CloseAllDialog and reloads the list. --%>
    <a id="lnkAdd" href="#">Add</a>
    <%-- "delete" in lower case: RowCommand deletes by the code (its test ignores case), while mono's grid takes only
         "Delete" for its own row delete, which reads the argument as a row index. --%>
    <c0:CustomGridView ID="gvQuery" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvQuery_RowDataBound" OnRowCommand="gvQuery_RowCommand" OnRowDeleting="gvQuery_RowDeleting">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="delete" CommandArgument='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Code"><ItemTemplate><a href="#" onclick="$OpenDialog('<%# udQuery.ClientID %>', { url: 'SqlWhereBuilder.aspx?action=Edit&code=<%# HttpUtility.UrlEncode(Eval("CODE").ToString().Trim()) %>' }); return false;"><%# Eval("CODE") %></a></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="RELATION" HeaderText="Relation" />
            <asp:BoundField DataField="FIELD" HeaderText="Field" />
            <asp:BoundField DataField="OP" HeaderText="Operator" />
            <asp:BoundField DataField="VALUE" HeaderText="Value" />
        </Columns>
    </c0:CustomGridView>
    <c0:UiDialog ID="udQuery" runat="server" Title="Query Builder" TriggerBy="#lnkAdd" Url="SqlWhereBuilder.aspx?action=Add" />
</asp:Content>
