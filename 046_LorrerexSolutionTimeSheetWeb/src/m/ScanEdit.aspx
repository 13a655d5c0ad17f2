<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.ScanEdit" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:HiddenField ID="hidBatchNo" runat="server" />
<asp:HiddenField ID="hidEmpName" runat="server" />
<asp:HiddenField ID="hidEmpNo" runat="server" />
<asp:HiddenField ID="hidDate" runat="server" />
<asp:Label ID="lblDate" runat="server" />
<asp:Label ID="lblEmp" runat="server" />
<c0:CustomGridView ID="gvJournal" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvJournal_RowDataBound">
<Columns>
<asp:TemplateField Visible="false"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Time"><ItemTemplate><asp:HiddenField ID="hidId" runat="server" /><asp:TextBox ID="txtTime" runat="server" /><asp:Label ID="lblError" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><a id="btnViewMap" runat="server" href="#">Map</a></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Status"><ItemTemplate><asp:DropDownList ID="ddlStatus" runat="server"><asp:ListItem></asp:ListItem><asp:ListItem>In</asp:ListItem><asp:ListItem>Out</asp:ListItem></asp:DropDownList> <asp:Label ID="lblLocation" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Job No"><ItemTemplate><asp:Label ID="lblJobNo" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Activity No"><ItemTemplate><asp:Label ID="lblActivityNo" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Task No"><ItemTemplate><asp:Label ID="lblTaskNo" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns>
</c0:CustomGridView>
<asp:LinkButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:LinkButton ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" Visible="false" />
<asp:LinkButton ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<asp:LinkButton ID="btnBackToDay" runat="server" Text="Back to Day" OnClick="btnBackToDay_Click" />
</asp:Content>
