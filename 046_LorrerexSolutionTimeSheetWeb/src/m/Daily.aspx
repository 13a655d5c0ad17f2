<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.Daily" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<div id="divSwitch" runat="server"></div>
<asp:LinkButton ID="btnDay" runat="server" Text="Day" OnClick="btnDay_Click" />
<asp:LinkButton ID="btnList" runat="server" Text="List" OnClick="btnList_Click" />
<asp:Label ID="lblEmp" runat="server" />
Employee <asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
Date <c0:UiDatePicker ID="dpDate" runat="server" />
<div id="dvAdd" runat="server"></div>
<asp:LinkButton ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" Visible="false" />
<asp:HiddenField ID="hidButtonClickId" runat="server" />
<asp:HiddenField ID="hidClickedId" runat="server" />
<asp:HiddenField ID="valId" runat="server" />
</asp:Content>
