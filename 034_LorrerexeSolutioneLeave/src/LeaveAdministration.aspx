<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveAdministration" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript">
// Save turns itself off before its postback, so a second click cannot send it twice.
function disableButton() {
  document.getElementById('btnSave').disabled = true;
}
</script>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblLvSchm" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trLeaveCode" runat="server"><td><asp:Label ID="lblLvCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLvCode" runat="server" OnSelectedIndexChanged="ddlLvCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" /></td></tr></table>
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Label ID="lblPeriod" runat="server" Text="Leave Year" />
<asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:HiddenField ID="hidDate1" runat="server" />
<asp:Label ID="Label1" runat="server" Text="to" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:HiddenField ID="hidDate2" runat="server" />
<asp:Label ID="lblProrateEnt" runat="server" Text="Prorate Entitlement" />
<asp:DropDownList ID="ddlProrateEnt" runat="server"><asp:ListItem Value="" /><asp:ListItem>A</asp:ListItem><asp:ListItem>B</asp:ListItem><asp:ListItem>Z</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidProrateEnt" runat="server" />
<asp:Label ID="lblCurLv" runat="server" Text="Current Leave" />
<asp:DropDownList ID="ddlCurLv" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="A">Always round up to whole</asp:ListItem><asp:ListItem Value="Q">Round up to .25</asp:ListItem><asp:ListItem Value="K">Round to nearest half</asp:ListItem><asp:ListItem Value="G">Round to whole</asp:ListItem><asp:ListItem Value="L">Round down to half</asp:ListItem><asp:ListItem Value="X">Round up to half</asp:ListItem><asp:ListItem Value="C">Always round down</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidCurLv" runat="server" />
<asp:Label ID="lblLvCutOffDay" runat="server" Text="Leave Cut Off Day" />
<asp:TextBox ID="txtLvCutOffDay" runat="server" />
<asp:DropDownList ID="ddlCutOff" runat="server" />
<asp:HiddenField ID="hidLvCutOffDay" runat="server" />
<table><tr id="Tr2" runat="server"><td></td></tr></table>
<asp:Label ID="lblEntBy" runat="server" Text="Entitlement By" />
<asp:DropDownList ID="ddlEntBy" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="Y">Year</asp:ListItem><asp:ListItem Value="M">Month</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidEntBy" runat="server" />
<asp:Label ID="lblSatFull" runat="server" Text="Saturday as Full Day" />
<asp:DropDownList ID="ddlSatFull" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidSatFull" runat="server" />
<asp:Label ID="lblLvBFMethod" runat="server" Text="B/F Method" />
<asp:DropDownList ID="ddlLvBFMethod" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="F">Full</asp:ListItem><asp:ListItem Value="P">Prorated</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidLvBFMethod" runat="server" />
<asp:Label ID="lblProSickLv" runat="server" />
<asp:DropDownList ID="ddlProSickLv" runat="server"><asp:ListItem Value="">- Please Select -</asp:ListItem><asp:ListItem Value="S">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem><asp:ListItem Value="H">Pro-rate Sick &amp; Hospitalisation</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidProSickLv" runat="server" />
<asp:CheckBox ID="chkRecalculate" runat="server" Text="Recalculate" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCopySettings" runat="server" Text="Copy Settings" OnClick="btnCopySettings_Click" />
</form>
</body>
</html>
