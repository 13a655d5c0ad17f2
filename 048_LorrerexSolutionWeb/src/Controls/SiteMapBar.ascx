<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Controls.SiteMapBar" %>
<h2><%: PageTitle %></h2>
