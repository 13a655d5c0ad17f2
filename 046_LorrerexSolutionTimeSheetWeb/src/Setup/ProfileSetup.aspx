<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseProfileSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Shift Profile Setup</title></head>
<body>
<form id="form1" runat="server">
<%-- One tab and frame per code of the shift_profile setting (ALW, RND, RATIO); the allowance frame's page is not served. --%>
<ul>
<li id="liAllowance" runat="server"><a href="#fraAllowance">Allowance</a></li>
<li id="liRound" runat="server"><a href="#fraRound">Rounding</a></li>
<li id="liRatio" runat="server"><a href="#fraRatio">Ratio</a></li>
</ul>
<div id="fraAllowance" runat="server"><iframe id="mainframe1" runat="server" style="width:100%;height:400px;border:0"></iframe></div>
<div id="fraRound" runat="server"><iframe id="mainframe2" runat="server" style="width:100%;height:400px;border:0"></iframe></div>
<div id="fraRatio" runat="server"><iframe id="mainframe3" runat="server" style="width:100%;height:400px;border:0"></iframe></div>
</form>
</body>
</html>
