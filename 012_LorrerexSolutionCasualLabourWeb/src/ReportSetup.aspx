<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Title="Report Setup" Inherits="Lorrerex.Solution.Web.Base.BaseReportSetup" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<script type="text/javascript">function CheckOrUncheckAll(h, g) { var c = document.getElementById(h).checked, l = document.getElementById(g).getElementsByTagName('input'); for (var i = 0; i < l.length; i++) if (l[i].type == 'checkbox') l[i].checked = c; }</script>
<h3><asp:Label ID="lblTitle" runat="server" Text="Report Setup" /></h3>
<asp:Label ID="lblRole" runat="server" Text="Role" /> <asp:DropDownList ID="ddlRole" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRole_SelectedIndexChanged" />
<div id="dvContent" runat="server">
<asp:GridView ID="gvReport" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkHeader" runat="server" /></HeaderTemplate>
  <ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Report"><ItemTemplate><asp:Label ID="lblEdit" runat="server" Text='<%# Eval("NAME") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Value" DataField="VALUE" />
<asp:BoundField HeaderText="Template" DataField="TEMPLATE" />
<asp:TemplateField HeaderText="Status"><ItemTemplate><asp:Label ID="lblStatus" runat="server" /><asp:HiddenField ID="hidStatus" runat="server" Value='<%# Eval("ACTIVE") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</div>
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</asp:Content>
