<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BasePunctualSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Punctual Setup</title></head>
<body>
<form id="form1" runat="server">
<%-- Add shows the footer row, where Insert saves a rule; with no rule yet the empty-data row (the grid's only row) takes the input. --%>
<asp:GridView ID="gvPunctual" runat="server" AutoGenerateColumns="false" DataKeyNames="no"
  OnRowCommand="gvPunctual_RowCommand" OnRowEditing="gvPunctual_RowEditing" OnRowCancelingEdit="gvPunctual_RowCancelingEdit"
  OnRowUpdating="gvPunctual_RowUpdating" OnRowDeleting="gvPunctual_RowDeleting">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" CommandName="Add" Text="Add" /></HeaderTemplate>
<ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
<EditItemTemplate><asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
<FooterTemplate><asp:LinkButton ID="lbtnInsert" runat="server" CommandName="Insert" Text="Save" /> <asp:LinkButton ID="lbtnCancelInsert" runat="server" CommandName="CancelInsert" Text="Cancel" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="No"><ItemTemplate><%# Eval("no") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtNo" runat="server" Text='<%# Eval("no") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtNo" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Amount"><ItemTemplate><%# Eval("amount") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAmount" runat="server" Text='<%# Eval("amount") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtAmount" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Work Days (>=)"><ItemTemplate><%# Eval("work_days") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtWorkDays" runat="server" Text='<%# Eval("work_days") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtWorkDays" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Late Hours (&lt;=)"><ItemTemplate><%# Eval("late_hrs") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtLateHrs" runat="server" Text='<%# Eval("late_hrs") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtLateHrs" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Undertime Hours (&lt;=)"><ItemTemplate><%# Eval("ut_hrs") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtUndertimeHrs" runat="server" Text='<%# Eval("ut_hrs") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtUndertimeHrs" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Late (&lt;=)"><ItemTemplate><%# Eval("late_count") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtLate" runat="server" Text='<%# Eval("late_count") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtLate" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Undertime (&lt;=)"><ItemTemplate><%# Eval("ut_count") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtUndertime" runat="server" Text='<%# Eval("ut_count") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtUndertime" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="NPL (&lt;=)"><ItemTemplate><%# Eval("npl_count") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtNPL" runat="server" Text='<%# Eval("npl_count") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtNPL" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sick (&lt;=)"><ItemTemplate><%# Eval("sick_count") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtSick" runat="server" Text='<%# Eval("sick_count") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtSick" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Hospitalisation (&lt;=)"><ItemTemplate><%# Eval("hosp_count") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtHosp" runat="server" Text='<%# Eval("hosp_count") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtHosp" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Maternity (&lt;=)"><ItemTemplate><%# Eval("mate_count") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtMate" runat="server" Text='<%# Eval("mate_count") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtMate" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Absent (&lt;=)"><ItemTemplate><%# Eval("absent_count") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAbsent" runat="server" Text='<%# Eval("absent_count") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtAbsent" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Other Leave"><ItemTemplate><%# Eval("other_count_leave") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtLeaveCode" runat="server" Text='<%# Eval("other_count_leave") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtLeaveCode" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Total (&lt;=)"><ItemTemplate><%# Eval("other_count_total") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtTotal" runat="server" Text='<%# Eval("other_count_total") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtTotal" runat="server" /></FooterTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Filter"><ItemTemplate><%# Eval("filter") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFilter" runat="server" Text='<%# Eval("filter") %>' /></EditItemTemplate><FooterTemplate><asp:TextBox ID="txtFilter" runat="server" /></FooterTemplate></asp:TemplateField>
</Columns>
<EmptyDataTemplate>
<asp:LinkButton ID="lbtnInsert" runat="server" CommandName="Insert" Text="Save" />
<asp:Label ID="lblNo" runat="server" Text="No" AssociatedControlID="txtNo" /> <asp:TextBox ID="txtNo" runat="server" />
<asp:Label ID="lblAmount" runat="server" Text="Amount" AssociatedControlID="txtAmount" /> <asp:TextBox ID="txtAmount" runat="server" />
<asp:Label ID="lblWorkDays" runat="server" Text="Work Days (>=)" AssociatedControlID="txtWorkDays" /> <asp:TextBox ID="txtWorkDays" runat="server" />
<asp:Label ID="lblLateHrs" runat="server" Text="Late Hours (&lt;=)" AssociatedControlID="txtLateHrs" /> <asp:TextBox ID="txtLateHrs" runat="server" />
<asp:Label ID="lblUndertimeHrs" runat="server" Text="Undertime Hours (&lt;=)" AssociatedControlID="txtUndertimeHrs" /> <asp:TextBox ID="txtUndertimeHrs" runat="server" />
<asp:Label ID="lblLate" runat="server" Text="Late (&lt;=)" AssociatedControlID="txtLate" /> <asp:TextBox ID="txtLate" runat="server" />
<asp:Label ID="lblUndertime" runat="server" Text="Undertime (&lt;=)" AssociatedControlID="txtUndertime" /> <asp:TextBox ID="txtUndertime" runat="server" />
<asp:Label ID="lblNPL" runat="server" Text="NPL (&lt;=)" AssociatedControlID="txtNPL" /> <asp:TextBox ID="txtNPL" runat="server" />
<asp:Label ID="lblSick" runat="server" Text="Sick (&lt;=)" AssociatedControlID="txtSick" /> <asp:TextBox ID="txtSick" runat="server" />
<asp:Label ID="lblHosp" runat="server" Text="Hospitalisation (&lt;=)" AssociatedControlID="txtHosp" /> <asp:TextBox ID="txtHosp" runat="server" />
<asp:Label ID="lblMate" runat="server" Text="Maternity (&lt;=)" AssociatedControlID="txtMate" /> <asp:TextBox ID="txtMate" runat="server" />
<asp:Label ID="lblAbsent" runat="server" Text="Absent (&lt;=)" AssociatedControlID="txtAbsent" /> <asp:TextBox ID="txtAbsent" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" Text="Other Leave" AssociatedControlID="txtLeaveCode" /> <asp:TextBox ID="txtLeaveCode" runat="server" />
<asp:Label ID="lblTotal" runat="server" Text="Total (&lt;=)" AssociatedControlID="txtTotal" /> <asp:TextBox ID="txtTotal" runat="server" />
<asp:Label ID="lblFilter" runat="server" Text="Filter" AssociatedControlID="txtFilter" /> <asp:TextBox ID="txtFilter" runat="server" />
</EmptyDataTemplate>
</asp:GridView>
</form>
</body>
</html>
