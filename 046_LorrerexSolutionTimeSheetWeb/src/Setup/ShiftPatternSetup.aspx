<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseShiftPatternSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Shift Pattern Setup</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblWorkGroup" runat="server" Text="Work Group" AssociatedControlID="ddlWorkGroup" />
<asp:DropDownList ID="ddlWorkGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlWorkGroup_SelectedIndexChanged" />
<asp:Label ID="lblShift" runat="server" Text="Shifts" AssociatedControlID="ddlShift" />
<asp:DropDownList ID="ddlShift" runat="server" />
<asp:Label ID="lblPattern" runat="server" Text="Pattern" AssociatedControlID="ddlPattern" />
<asp:DropDownList ID="ddlPattern" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPattern_SelectedIndexChanged" />
<asp:TextBox ID="txtPattern" runat="server" Visible="false" />
<asp:LinkButton ID="lnkAddPattern" runat="server" Text="New Pattern" OnClick="lnkAddPattern_Click" />
<asp:LinkButton ID="lnkCancel" runat="server" Text="Cancel" Visible="false" OnClick="lnkCancel_Click" />
<asp:LinkButton ID="lnkAdd" runat="server" Text="Add Week" OnClick="lnkAdd_Click" />
<%-- One row a week of the pattern; Start ticks the week the pattern starts on. --%>
<asp:GridView ID="gvPattern" runat="server" AutoGenerateColumns="false" OnRowCommand="gvPattern_RowCommand" OnRowDataBound="gvPattern_RowDataBound">
<Columns>
<asp:TemplateField HeaderText="Start"><ItemTemplate><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' Visible="false" /><asp:Label ID="lblWeek" runat="server" Text='<%# Eval("STARTWEEK") %>' Visible="false" /><asp:RadioButton ID="rdbStartWeek" runat="server" AutoPostBack="true" OnCheckedChanged="rdbStartWeek_CheckedChanged" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' Visible="false" /><asp:Label ID="lblWeek" runat="server" Text='<%# Eval("STARTWEEK") %>' Visible="false" /><asp:RadioButton ID="rdbStartWeek" runat="server" AutoPostBack="true" OnCheckedChanged="rdbStartWeek_CheckedChanged" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Week"><ItemTemplate><%# Eval("SORT_NO") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtSortNo" runat="server" Text='<%# Eval("SORT_NO") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Mon"><ItemTemplate><%# Eval("MON") %></ItemTemplate><EditItemTemplate><asp:Label ID="valMon" runat="server" Text='<%# Eval("MON") %>' Visible="false" /><asp:DropDownList ID="ddlMon" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Tue"><ItemTemplate><%# Eval("TUE") %></ItemTemplate><EditItemTemplate><asp:Label ID="valTue" runat="server" Text='<%# Eval("TUE") %>' Visible="false" /><asp:DropDownList ID="ddlTue" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Wed"><ItemTemplate><%# Eval("WED") %></ItemTemplate><EditItemTemplate><asp:Label ID="valWed" runat="server" Text='<%# Eval("WED") %>' Visible="false" /><asp:DropDownList ID="ddlWed" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Thu"><ItemTemplate><%# Eval("THU") %></ItemTemplate><EditItemTemplate><asp:Label ID="valThu" runat="server" Text='<%# Eval("THU") %>' Visible="false" /><asp:DropDownList ID="ddlThu" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Fri"><ItemTemplate><%# Eval("FRI") %></ItemTemplate><EditItemTemplate><asp:Label ID="valFri" runat="server" Text='<%# Eval("FRI") %>' Visible="false" /><asp:DropDownList ID="ddlFri" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sat"><ItemTemplate><%# Eval("SAT") %></ItemTemplate><EditItemTemplate><asp:Label ID="valSat" runat="server" Text='<%# Eval("SAT") %>' Visible="false" /><asp:DropDownList ID="ddlSat" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sun"><ItemTemplate><%# Eval("SUN") %></ItemTemplate><EditItemTemplate><asp:Label ID="valSun" runat="server" Text='<%# Eval("SUN") %>' Visible="false" /><asp:DropDownList ID="ddlSun" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="EditShift" CommandArgument='<%# Eval("ID") %>' Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteShift" CommandArgument='<%# Eval("ID") %>' Text="Delete" /></ItemTemplate>
<EditItemTemplate><asp:LinkButton ID="lbtnSave" runat="server" CommandName="Add" CommandArgument='<%# Eval("ID") %>' Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="CancelEdit" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
