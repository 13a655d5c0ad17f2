<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="Lorrerex.Solution.TimeSheet.Web.m.Scan" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<script type="text/javascript">
    // Submit and Clear post back on btnAction with the action as JSON (Scan.aspx.cs reads __EVENTTARGET and __EVENTARGUMENT).
    function ScanAction(action) { __doPostBack('<%= btnAction.ClientID %>', JSON.stringify({ Action: action })); return false; }
    function showError(msg) { alert(msg); }
    function ShowBlockUI() { document.body.style.cursor = 'wait'; }
    function geolocateUser() {
        if (navigator.geolocation) navigator.geolocation.getCurrentPosition(function (p) {
            document.getElementById('<%= hidLatitude.ClientID %>').value = p.coords.latitude;
            document.getElementById('<%= hidLongitude.ClientID %>').value = p.coords.longitude;
        });
        return false;
    }
</script>
<asp:HiddenField ID="hidLatitude" runat="server" />
<asp:HiddenField ID="hidLongitude" runat="server" />
<asp:HiddenField ID="hidCurrentTiming" runat="server" />
<asp:Button ID="btnAction" runat="server" Text="Action" style="display:none" />
<asp:LinkButton ID="btnRefresh" runat="server" Text="Refresh" OnClientClick="return geolocateUser();" />
<asp:Label ID="lblMap" runat="server" />
<div id="divMap" runat="server"></div>
<div id="divLocation" runat="server"><asp:Label ID="lblLocation" runat="server" /></div>
<asp:HiddenField ID="hidLocation" runat="server" />
<c0:UiDatePicker ID="udpDate" runat="server" AutoPostBack="true" OnDateChanged="udpDate_DateChanged" />
<asp:TextBox ID="txtTime" runat="server" />
<asp:Label ID="lblNotice" runat="server" />
<asp:Label ID="lblStatus" runat="server" />
<asp:RadioButtonList ID="rbtnStatus" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="In">In</asp:ListItem><asp:ListItem Value="Out">Out</asp:ListItem></asp:RadioButtonList>
<div id="divJobNo" runat="server"><asp:Label ID="lblJobNo" runat="server" Text="Job No" />
<asp:DropDownList ID="ddlJobNo" runat="server" OnSelectedIndexChanged="ddlJobNo_SelectedIndexChanged" AutoPostBack="true" /></div>
<div id="divActivityNo" runat="server"><asp:Label ID="lblActivityNo" runat="server" Text="Activity No" />
<asp:DropDownList ID="ddlActivityNo" runat="server" /></div>
<div id="divTaskNo" runat="server"><asp:Label ID="lblTaskNo" runat="server" Text="Task No" />
<asp:DropDownList ID="ddlTaskNo" runat="server" /></div>
<asp:Label ID="lblDate" runat="server" />
<asp:ListView ID="lvEmployee" runat="server" OnPreRender="lvEmployee_PreRender" OnItemDataBound="lvEmployee_ItemDataBound"><LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate><ItemTemplate><p><asp:CheckBox ID="chkRow" runat="server" /><asp:HiddenField ID="hidEmpNo" runat="server" Value='<%# Eval("EmpNo") %>' /> <asp:HyperLink ID="hplItem" runat="server"><asp:Label ID="lblEmp" runat="server" /> <asp:Label ID="lblTime" runat="server" /></asp:HyperLink></p></ItemTemplate></asp:ListView>
<asp:LinkButton ID="btnSubmit" runat="server" Text="Submit" OnClientClick="return ScanAction('submit');" />
<asp:LinkButton ID="btnClear" runat="server" Text="Clear" Visible="false" OnClientClick="return ScanAction('clear');" />
</asp:Content>
