<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Controls.BaseDataFilter" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<script type="text/javascript" src="<%= ResolveUrl("~/js/DataFilter.js") %>"></script>
<div id="divCrossDB" runat="server"><table><tr>
    <td id="tdCrossDB" runat="server">Database</td>
    <td><asp:DropDownList ID="ddlCrossDB" runat="server" OnSelectedIndexChanged="ddlCrossDB_SelectedIndexChanged" AutoPostBack="true" /></td>
</tr></table></div>
<asp:DataList ID="dlMapField" runat="server"><ItemTemplate>
<table id="tblMapGroup" runat="server"><tr><td id="tdMapFieldDesc" runat="server"><asp:Label ID="lblDesc" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></td>
<td><asp:Label ID="valKey" runat="server" Visible="false" Text='<%# Eval("KEY") %>' /><asp:Label ID="valField" runat="server" Visible="false" Text='<%# Eval("FIELD") %>' /><c0:UiMultiSelect ID="uimsMapField" runat="server" /><img id="imgMapField" runat="server" src="~/Images/magnify.gif" alt="" /></td></tr></table>
</ItemTemplate></asp:DataList>
<div id="tblEmp" runat="server">
    <div id="trEmp" runat="server">
        <span id="tdEmp" runat="server"><asp:Label ID="lblEmp" runat="server" /></span>
        <span><c0:UiMultiSelect ID="uimsEmp" runat="server" /><img id="imgEmp" src="<%= ResolveUrl("~/Images/magnify.gif") %>" alt="" /> <asp:CheckBox ID="chkStandIn" runat="server" Text="Stand-in" Visible="false" OnCheckedChanged="chkStandIn_CheckedChanged" AutoPostBack="true" />
            <div id="divEmpNevigator" runat="server"><asp:ImageButton ID="ibtnPrevious" runat="server" AlternateText="Previous" OnClick="ibtnPrevious_Click" /> <asp:ImageButton ID="ibtnNext" runat="server" AlternateText="Next" OnClick="ibtnNext_Click" /></div></span>
    </div>
    <div id="trEmpPopup" runat="server">
        <span id="tdEmpPopup" runat="server"><asp:Label ID="lblEmpPopup" runat="server" /></span>
        <span><uc:EmployeeList ID="empList" runat="server" /> <asp:CheckBox ID="chkStandIn2" runat="server" Text="Stand-in" Visible="false" OnCheckedChanged="chkStandIn_CheckedChanged" AutoPostBack="true" />
            <asp:Button ID="btnEmpListPostback" runat="server" style="display:none" OnClick="btnEmpListPostback_Click" /></span>
    </div>
</div>
<asp:HiddenField ID="hidIsSelectedValueChanged" runat="server" />
<asp:HiddenField ID="hidEmpSortBy" runat="server" />
