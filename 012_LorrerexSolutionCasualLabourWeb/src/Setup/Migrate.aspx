<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Setup.BaseMigrate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Migrate</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.blockUI.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<fieldset><legend>Settings</legend>
<asp:Button ID="btnMigrateSetting" runat="server" Text="Migrate Settings" OnClick="btnMigrateSetting_Click" />
<div><asp:Label ID="lblMigrateSettingLog" runat="server" /></div>
<asp:Label ID="lblMigrateSettingResult" runat="server" />
</fieldset>
<fieldset><legend>Events</legend>
<asp:UpdatePanel ID="updMigrateEvent" runat="server"><ContentTemplate>
<asp:Label ID="lblYear" runat="server" Text="Year" /> <asp:DropDownList ID="ddlYear" runat="server" />
<asp:DropDownList ID="ddlMonth" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="01" /><asp:ListItem Value="02" /><asp:ListItem Value="03" /><asp:ListItem Value="04" /><asp:ListItem Value="05" /><asp:ListItem Value="06" /><asp:ListItem Value="07" /><asp:ListItem Value="08" /><asp:ListItem Value="09" /><asp:ListItem Value="10" /><asp:ListItem Value="11" /><asp:ListItem Value="12" /></asp:DropDownList>
<asp:Button ID="btnMigrateEvent" runat="server" Text="Migrate Events" OnClick="btnMigrateEvent_Click" />
<asp:Button ID="btnRunMigrateEvent" runat="server" Style="display:none" />
<asp:Button ID="btnRefresh" runat="server" Style="display:none" />
<asp:HiddenField ID="hidRunEvent" runat="server" /><asp:HiddenField ID="hidIndexEvent" runat="server" />
<div><asp:Label ID="lblStatusEvent" runat="server" /></div>
<div id="divProgressBarEvent" runat="server" style="height:8px;background-color:#5c87b2;width:0%"></div>
<asp:Label ID="lblMigrateEventLog" runat="server" />
<asp:Label ID="lblMigrateEventResult" runat="server" />
</ContentTemplate></asp:UpdatePanel>
</fieldset>
</form>
</body>
</html>
