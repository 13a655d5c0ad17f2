<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveInitializeNewYear" %>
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
<asp:Label ID="lblYear" runat="server" Text="Year" />
<asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trMth" runat="server"><td><asp:Label ID="lblMth" runat="server" Text="Month" />
<asp:DropDownList ID="ddlMth" runat="server" OnSelectedIndexChanged="ddlMth_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem><asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList></td></tr></table>
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblScheme" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:Label ID="lblMethod" runat="server" Text="Carry Forward Method" />
<asp:DropDownList ID="ddlMethod" runat="server" OnSelectedIndexChanged="ddlMethod_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>3</asp:ListItem></asp:DropDownList>
<table><tr id="trMax" runat="server"><td><asp:Label ID="lblMax" runat="server" Text="Max Carry Forward" />
<asp:TextBox ID="txtMax" runat="server" /></td></tr></table>
<table><tr id="trEmp" runat="server"><td><asp:Label ID="Label4" runat="server" Text="Hired or Changed in Month" />
<asp:DropDownList ID="ddlMonth" runat="server"><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem><asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList></td></tr></table>
<asp:Label ID="Label1" runat="server" Text="Employee No" />
<asp:TextBox ID="txtEmpNo" runat="server" />
<asp:Label ID="lblQuery" runat="server" />
<asp:Label ID="Label2" runat="server" Text="Leave Year" />
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:HiddenField ID="hidDate1" runat="server" />
<asp:Label ID="Label3" runat="server" Text="to" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:HiddenField ID="hidDate2" runat="server" />
<asp:Label ID="lblProrateEnt" runat="server" Text="Prorate Entitlement" />
<asp:DropDownList ID="ddlProrateEnt" runat="server"><asp:ListItem Value="" /><asp:ListItem>A</asp:ListItem><asp:ListItem>B</asp:ListItem><asp:ListItem>Z</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidProrateEnt" runat="server" />
<asp:CheckBox ID="chkAdmin" runat="server" Text="Copy Leave Administration" />
<asp:Label ID="lblCurLv" runat="server" Text="Current Leave" />
<asp:DropDownList ID="ddlCurLv" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="A">Always round up to whole</asp:ListItem><asp:ListItem Value="Q">Round up to .25</asp:ListItem><asp:ListItem Value="K">Round to nearest half</asp:ListItem><asp:ListItem Value="G">Round to whole</asp:ListItem><asp:ListItem Value="L">Round down to half</asp:ListItem><asp:ListItem Value="X">Round up to half</asp:ListItem><asp:ListItem Value="C">Always round down</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidCurLv" runat="server" />
<asp:CheckBox ID="chkDetail" runat="server" Text="Copy Prorate Allocation Detail" />
<asp:Label ID="lblLvCutOffDay" runat="server" Text="Leave Cut Off Day" />
<asp:TextBox ID="txtLvCutOffDay" runat="server" />
<asp:DropDownList ID="ddlCutOff" runat="server" />
<asp:HiddenField ID="hidLvCutOffDay" runat="server" />
<asp:CheckBox ID="chkSetup" runat="server" Text="Copy Prorate Allocation" />
<asp:Label ID="lblSatFull" runat="server" Text="Saturday as Full Day" />
<asp:DropDownList ID="ddlSatFull" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidSatFull" runat="server" />
<asp:Label ID="lblLvBFMethod" runat="server" Text="B/F Method" />
<asp:DropDownList ID="ddlLvBFMethod" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="F">Full</asp:ListItem><asp:ListItem Value="P">Prorated</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidLvBFMethod" runat="server" />
<asp:Label ID="lblProSickLv" runat="server" />
<asp:DropDownList ID="ddlProSickLv" runat="server"><asp:ListItem Value="">- Please Select -</asp:ListItem><asp:ListItem Value="S">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem><asp:ListItem Value="H">Pro-rate Sick &amp; Hospitalisation</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidProSickLv" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
