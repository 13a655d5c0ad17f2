<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseLogReport" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report Log</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:Label ID="lblReport" runat="server" Text="Report" /> <asp:DropDownList ID="ddlReport" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    <lw:BaseUiDialog ID="uiDialog" runat="server" />
    <%-- the dialog the Arguments links open ($OpenDialog('Error', …)) --%>
    <lw:UiDialog ID="Error" runat="server" Title="Arguments" />
    <lw:BaseCustomGridView ID="gvReportLog" runat="server" AutoGenerateColumns="false"
        OnRowCommand="gvReportLog_RowCommand" OnRowDataBound="gvReportLog_RowDataBound">
        <Columns>
            <asp:BoundField HeaderText="Report" DataField="NAME" />
            <asp:BoundField HeaderText="Submitted" DataField="SUBMIT_DATETIME" />
            <asp:TemplateField HeaderText="Status"><ItemTemplate><%# Eval("STATUS") %><asp:HiddenField ID="hidStatus" runat="server" Value='<%# Eval("STATUS") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Duration"><ItemTemplate><asp:Label ID="lblDuration" runat="server" Text='<%# Eval("DURATION") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Arguments"><ItemTemplate><asp:HiddenField ID="hidArgument" runat="server" Value='<%# Eval("VALUE") %>' />
                <asp:LinkButton ID="ibtnArgument" runat="server" Text="Arguments" Visible="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="File"><ItemTemplate><asp:LinkButton ID="ibtnFile" runat="server" Text="Download" CommandName="FILE" CommandArgument='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
        </Columns>
    </lw:BaseCustomGridView>
    <lw:BaseCustomPager ID="custPager" runat="server" />
</form>
</body>
</html>
