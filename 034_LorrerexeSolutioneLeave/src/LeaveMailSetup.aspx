<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveMailSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="tblCompany" runat="server"></table>
<asp:Label ID="lblEmail" runat="server" Text="Mail Template" />
<asp:DropDownList ID="ddlEmail" runat="server" OnSelectedIndexChanged="ddlEmail_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="">Default</asp:ListItem><asp:ListItem Value="1">Pending</asp:ListItem><asp:ListItem Value="2">Recommended</asp:ListItem><asp:ListItem Value="3">Verified</asp:ListItem><asp:ListItem Value="4">Endorsed</asp:ListItem><asp:ListItem Value="5">Finalized</asp:ListItem><asp:ListItem Value="6">Approved</asp:ListItem><asp:ListItem Value="7">Rejected</asp:ListItem><asp:ListItem Value="8">Auto approved</asp:ListItem><asp:ListItem Value="9">Withdrawal pending</asp:ListItem><asp:ListItem Value="10">Withdrawal approved</asp:ListItem><asp:ListItem Value="11">Withdrawal rejected</asp:ListItem><asp:ListItem Value="12">Cancellation pending</asp:ListItem><asp:ListItem Value="13">Cancellation recommended</asp:ListItem><asp:ListItem Value="14">Cancellation verified</asp:ListItem><asp:ListItem Value="15">Cancellation endorsed</asp:ListItem><asp:ListItem Value="16">Cancellation finalized</asp:ListItem><asp:ListItem Value="17">Cancellation approved</asp:ListItem><asp:ListItem Value="18">Cancellation rejected</asp:ListItem><asp:ListItem Value="19">Cancellation auto approved</asp:ListItem></asp:DropDownList>
<label for="mailSetup">Content</label>
<textarea id="mailSetup" runat="server"></textarea>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnDel" runat="server" Text="Delete" Visible="false" OnClick="btnDel_Click" />
</form>
</body>
</html>
