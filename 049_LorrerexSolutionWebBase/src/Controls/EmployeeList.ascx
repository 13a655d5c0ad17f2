<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<table><tr><td id="tdMultiSelect1" runat="server"><asp:TextBox ID="txtCode" runat="server" /><asp:TextBox ID="txtValue" runat="server" />
<div id="dvMultiSelectDesc" runat="server"></div><div id="dvMultiSelectValues" runat="server"></div></td>
<td id="tdMultiSelect2" runat="server"><asp:LinkButton ID="ibtnEmpSearch" runat="server" Text="Search" /> <asp:LinkButton ID="ibtnInfo" runat="server" Text="Info" /></td>
<td id="tdClearBtn" runat="server"><asp:LinkButton ID="ibtnDelete" runat="server" Text="Clear" /></td></tr></table>
<c0:UiDialog ID="uiDialog" runat="server" Title="Employee" Url="~/Tools/EmployeeDetailSearch.aspx" />
<asp:Label ID="lblParamStr" runat="server" Visible="false" />
<asp:HiddenField ID="hidAutoRenderPopUp" runat="server" /><asp:HiddenField ID="hidMultiSelect" runat="server" /><asp:HiddenField ID="hidModule" runat="server" />
<asp:HiddenField ID="hidRefMethod" runat="server" /><asp:HiddenField ID="hidAllowBostBack" runat="server" Value="false" /><asp:HiddenField ID="hidEmpAlias" runat="server" />
