<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BasePerDiemSetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Per Diem Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Label ID="lblCountry" runat="server" Text="Country" /> <asp:DropDownList ID="ddlCountry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCountry_SelectedIndexChanged" />
    <asp:Label ID="lblEvent" runat="server" Text="Event" /> <asp:DropDownList ID="ddlEvent" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEvent_SelectedIndexChanged" />
    <asp:Label ID="lblDay" runat="server" Text="Day" /> <asp:DropDownList ID="ddlDay" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDay_SelectedIndexChanged" />
    <asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" />
    <asp:GridView ID="gvPerDiem" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCommand="gvPerDiem_RowCommand" OnRowDataBound="gvPerDiem_RowDataBound"
        OnRowEditing="gvPerDiem_RowEditing" OnRowCancelingEdit="gvPerDiem_RowCancelingEdit" OnRowUpdating="gvPerDiem_RowUpdating" OnRowDeleting="gvPerDiem_RowDeleting">
        <Columns>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
            <asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" /></ItemTemplate><EditItemTemplate><lw:UiDatePicker ID="dpFrom" runat="server" CssClass="dpFrom" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblTo" runat="server" /></ItemTemplate><EditItemTemplate><lw:UiDatePicker ID="dpTo" runat="server" CssClass="dpTo" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Start Time"><ItemTemplate><asp:Label ID="lblStartTime" runat="server" /></ItemTemplate><EditItemTemplate><lw:CustomTextBox ID="txtStartTime" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="End Time"><ItemTemplate><asp:Label ID="lblEndTime" runat="server" /></ItemTemplate><EditItemTemplate><lw:CustomTextBox ID="txtEndTime" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Per Diem"><ItemTemplate><asp:Label ID="lblPerDiem" runat="server" /></ItemTemplate><EditItemTemplate><lw:CustomTextBox ID="txtPerDiem" runat="server" /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
