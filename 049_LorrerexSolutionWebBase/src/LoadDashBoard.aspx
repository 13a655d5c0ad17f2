<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseLoadDashBoard" %>
<%-- fetched by the dashboard's script into its tile --%>
<form id="form1" runat="server"><asp:PlaceHolder ID="moduleControl" runat="server" /></form>
