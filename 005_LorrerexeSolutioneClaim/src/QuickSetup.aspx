<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="QuickSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.QuickSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server"></div>
<asp:GridView ID="gvQuickSetup" runat="server" OnRowDataBound="gvQuickSetup_RowDataBound" OnRowUpdating="gvQuickSetup_RowUpdating" OnRowCommand="gvQuickSetup_RowCommand" />
</form>
</body>
</html>
