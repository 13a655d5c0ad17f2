<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.QuerySetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title>
<link href="../js/fancybox/jquery.fancybox.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../js/jquery.min.js"></script>
<script type="text/javascript" src="../js/fancybox/jquery.fancybox.js"></script>
</head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<%-- The query builder (SqlWhereBuilder) opens in a dialog over this page; its Save closes the dialog (parent.$.fancybox)
     and reloads this list. The delete handler reads the code from the third cell (lblCode) of the row whose Delete
     was pressed (the row index is the command argument, which the grid's Delete command reads). --%>
<a class="query" href="SqlWhereBuilder.aspx?action=Add">Add</a>
<lx:CustomGridView ID="clGridView" runat="server" AutoGenerateColumns="false" OnRowDataBound="clGridView_RowDataBound" OnRowCommand="clGridView_RowCommand" OnRowDeleting="clGridView_RowDeleting">
<Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="Delete" CommandArgument='<%# Container.DisplayIndex %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><a class="query" href='SqlWhereBuilder.aspx?action=Edit&amp;code=<%# HttpUtility.UrlEncode(Eval("CODE").ToString().Trim()) %>'>Edit</a></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="STATUS" HeaderText="(" />
<asp:BoundField DataField="FIELD" HeaderText="Field" />
<asp:BoundField DataField="OP" HeaderText="Operator" />
<asp:BoundField DataField="VALUE" HeaderText="Value" />
<asp:BoundField DataField="STATUS2" HeaderText=")" />
<asp:BoundField DataField="RELATION" HeaderText="And/Or" />
</Columns>
</lx:CustomGridView>
</form>
<script type="text/javascript">
    $(function () { $('a.query').fancybox({ type: 'iframe', width: 760, height: 420 }); });
</script>
</body>
</html>
