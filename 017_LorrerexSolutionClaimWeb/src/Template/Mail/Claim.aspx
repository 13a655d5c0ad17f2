<%@ Page Language="C#" Inherits="Lorrerex.Solution.Web.Misc.Notify.ViewPage" %>
<%-- Claim's mail (014 Notify: TemplateName Claim.aspx), rendered by 050's Sender from the ViewBag Notify.GetViewBag gives:
     the mail header's fields (Mail Header Setup), the claim's lines in the claim code's mail template's columns (Mail
     Template Setup), the travel details, the link and the app link (APPLE, 049 Apple.aspx). --%>
<% var viewBag = (System.Collections.Generic.IDictionary<string, object>)ViewBag; %>
<html><body>
<h3><%= viewBag["Title"] %></h3>
<table><%= viewBag["Header"] %></table>
<p><%= viewBag.ContainsKey("ClaimInfo") ? viewBag["ClaimInfo"] : "" %></p>
<table border="1"><%= viewBag.ContainsKey("ClaimDetailHeader") ? viewBag["ClaimDetailHeader"] : "" %><%= viewBag["ClaimDetailColumn"] %><%= viewBag["ClaimDetailFooter"] %></table>
<%= viewBag["TravelRequestDetail"] %>
<%= viewBag["TravelExpenseDetail"] %>
<p><%= viewBag.ContainsKey("LINK") ? viewBag["LINK"] : "" %></p>
<p><%= viewBag.ContainsKey("APPLE") ? viewBag["APPLE"] : "" %></p>
<p><%= viewBag["Footer"] %></p>
</body></html>
