<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.Web.Setup.QuerySetup" Title="Query Setup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
    <asp:TextBox ID="txtFilter" runat="server" />
    <%-- "delete" in lower case: RowCommand deletes by the code (its test ignores case), while mono's grid takes only
         "Delete" for its own row delete, which reads the argument as a row index. --%>
    <c0:CustomGridView ID="gvQuery" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvQuery_RowDataBound" OnRowCommand="gvQuery_RowCommand" OnRowDeleting="gvQuery_RowDeleting">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="delete" CommandArgument='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="CODE" HeaderText="Code" />
            <asp:BoundField DataField="RELATION" HeaderText="Relation" />
            <asp:BoundField DataField="FIELD" HeaderText="Field" />
            <asp:BoundField DataField="OP" HeaderText="Operator" />
            <asp:BoundField DataField="VALUE" HeaderText="Value" />
        </Columns>
    </c0:CustomGridView>
</asp:Content>
