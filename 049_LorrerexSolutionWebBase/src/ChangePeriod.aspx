<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseChangePeriod" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Period</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<%-- Submit sets the session's period (year and month) and calls Index's ChangePeriod, which shows it in the header. --%>
<asp:Label ID="lblMsg1" runat="server" />
<div id="divPeriod" runat="server">
Year <asp:DropDownList ID="ddlYear" runat="server" />
Month <asp:DropDownList ID="ddlMonth" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
</div>
</form>
</body>
</html>
