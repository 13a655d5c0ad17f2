<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Setup.BaseCostCentreSetup" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/CasualLabour/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Cost Centre Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:DataFilter ID="ddlGrouping" runat="server" />
<%-- chkRateTable keeps its AutoID client id: mono takes a check box list's posted boxes by that id, which the row suffix would lengthen --%>
<asp:GridView ID="gvCostCentre" runat="server" AutoGenerateColumns="false" OnRowCommand="gvCostCentre_RowCommand" OnRowDataBound="gvCostCentre_RowDataBound"
  OnRowEditing="gvCostCentre_RowEditing" OnRowCancelingEdit="gvCostCentre_RowCancelingEdit" OnRowUpdating="gvCostCentre_RowUpdating" OnRowDeleting="gvCostCentre_RowDeleting">
<Columns>
<asp:TemplateField HeaderText="Cost Centre"><ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><%# Eval("CODE") %></ItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Description" DataField="DESC" />
<asp:TemplateField HeaderText="Department"><ItemTemplate><asp:DropDownList ID="ddlDepartment" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="P Card"><ItemTemplate><asp:TextBox ID="txtPCard" runat="server" Text='<%# Eval("PCARD") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rate Table"><ItemTemplate><asp:CheckBoxList ID="chkRateTable" runat="server" ClientIDMode="AutoID" RepeatDirection="Horizontal" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Clocks"><ItemTemplate><asp:TextBox ID="txtClocks" runat="server" Text='<%# Eval("CLOCKS") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
