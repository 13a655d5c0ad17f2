<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.BaseInputEvent" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/CasualLabour/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Event</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:DataFilter ID="ddlGrouping" runat="server" />
<table>
<tr><td><asp:Label ID="lblLocation" runat="server" Text="Location" /></td><td><asp:DropDownList ID="ddlLocation" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblEventName" runat="server" Text="Event Title" /></td><td><asp:TextBox ID="txtEventName" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblDescription" runat="server" Text="Description" /></td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblStartDate" runat="server" Text="Date" /></td><td><c0:UiDatePicker ID="dpStartDate" runat="server" AutoPostBack="true" OnDateChanged="dpStartDate_DateChanged" />
  <asp:Label ID="lblTo" runat="server" Text="to" /> <c0:UiDatePicker ID="dpEndDate" runat="server" /></td></tr>
<tr id="trPax" runat="server"><td>Pax</td><td><asp:Label ID="lblPax" runat="server" /></td></tr>
<tr id="trTotalHrs" runat="server"><td>Total Hours</td><td><asp:Label ID="lblTotalHrs" runat="server" /></td></tr>
<tr id="trRemark" runat="server" visible="false"><td>Remark</td><td><asp:Label ID="lblRemark" runat="server" /></td></tr>
</table>
<asp:ListView ID="lvApprovalRemark" runat="server"><ItemTemplate><div><%# Eval("REMARK") %></div></ItemTemplate></asp:ListView>
<asp:Button ID="btnAddRow" runat="server" Text="Add Shift" OnClick="btnAddRow_Click" />
<asp:GridView ID="gvShift" runat="server" AutoGenerateColumns="false" OnRowCommand="gvShift_RowCommand" OnRowDataBound="gvShift_RowDataBound"
  OnRowEditing="gvShift_RowEditing" OnRowCancelingEdit="gvShift_RowCancelingEdit" OnRowUpdating="gvShift_RowUpdating" OnRowDeleting="gvShift_RowDeleting">
<Columns>
<asp:TemplateField><ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="btnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="btnDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
  <EditItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="btnUpdate" runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton ID="btnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Start Time"><ItemTemplate><%# Eval("START_TIME") %></ItemTemplate><EditItemTemplate><c0:CustomTextBox ID="txtStartTime" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="End Time"><ItemTemplate><%# Eval("END_TIME") %></ItemTemplate><EditItemTemplate><c0:CustomTextBox ID="txtEndTime" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Hour" DataField="HOUR" ReadOnly="true" />
<asp:TemplateField HeaderText="Pax"><ItemTemplate><%# Eval("PAX") %></ItemTemplate><EditItemTemplate><c0:CustomTextBox ID="txtPax" runat="server" Text='<%# Eval("PAX") %>' /></EditItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Total Hours" DataField="TOTAL_HRS" ReadOnly="true" />
<asp:TemplateField HeaderText="Rate"><ItemTemplate><%# Eval("RATE_CODE") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlRate" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRate_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rate Detail"><ItemTemplate><%# Eval("RATE_DTL_CODE") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlRateDetail" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rate Type"><ItemTemplate><%# Eval("RATE_TYPE") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlRateType" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Remark"><ItemTemplate><%# Eval("REMARK") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtRemark" runat="server" Text='<%# Eval("REMARK") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="btnAssign" runat="server" CommandName="Assign" CommandArgument='<%# Eval("ID") %>' Text="Assign" Visible="false" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Label ID="lblSupRemark" runat="server" Text="Reason" /> <asp:TextBox ID="txtSupRemark" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
<asp:Button ID="btnReSubmit" runat="server" Text="Resubmit" OnClick="btnReSubmit_Click" Visible="false" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</form>
</body>
</html>
