<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Controls.BaseDataFilter" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<script type="text/javascript" src="<%= ResolveUrl("~/js/DataFilter.js") %>"></script>
<div id="divCrossDB" runat="server"></div>
<div id="tdCrossDB" runat="server"></div>
<asp:DropDownList ID="ddlCrossDB" runat="server" OnSelectedIndexChanged="ddlCrossDB_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataList ID="dlMapField" runat="server"><ItemTemplate>
<table id="tblMapGroup" runat="server"><tr><td id="tdMapFieldDesc" runat="server"><asp:Label ID="lblDesc" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></td>
<td><asp:Label ID="valKey" runat="server" Visible="false" Text='<%# Eval("KEY") %>' /><asp:Label ID="valField" runat="server" Visible="false" Text='<%# Eval("FIELD") %>' /><c0:BaseUiMultiSelect ID="uimsMapField" runat="server" /><img id="imgMapField" runat="server" src="~/Images/magnify.gif" alt="" /></td></tr></table>
</ItemTemplate></asp:DataList>
<div id="tdEmp" runat="server"></div>
<asp:Label ID="lblEmp" runat="server" />
<asp:HiddenField ID="hidIsSelectedValueChanged" runat="server" />
<c0:BaseUiMultiSelect ID="uimsEmp" runat="server" /><img id="imgEmp" src="<%= ResolveUrl("~/Images/magnify.gif") %>" alt="" />
<asp:HiddenField ID="hidEmpSortBy" runat="server" />
<asp:CheckBox ID="chkStandIn" runat="server" OnCheckedChanged="chkStandIn_CheckedChanged" AutoPostBack="true" />
<div id="divEmpNevigator" runat="server"></div>
<asp:ImageButton ID="ibtnPrevious" runat="server" OnClick="ibtnPrevious_Click" />
<asp:ImageButton ID="ibtnNext" runat="server" OnClick="ibtnNext_Click" />
<div id="trEmpPopup" runat="server"></div>
<div id="tblEmp" runat="server"></div>
<div id="trEmp" runat="server"></div>
<div id="tdEmpPopup" runat="server"></div>
<asp:Label ID="lblEmpPopup" runat="server" />
<uc:EmployeeList ID="empList" runat="server" />
<asp:Button ID="btnEmpListPostback" runat="server" style="display:none" OnClick="btnEmpListPostback_Click" />
<asp:CheckBox ID="chkStandIn2" runat="server" />
