<%@ Page Language="C#" Inherits="Lorrerex.Solution.Web.Misc.Notify.ViewPage" %>
<%-- TimeSheet's Reminder mail (CFG_MAIL TEMPLATE Reminder.aspx), rendered by 050's Sender from the ViewBag 045's
     Notify.Reminder gives: HEADER and FOOTER of the notification's SQL_VARIABLE, its layout table and the link. --%>
<% var viewBag = (System.Collections.Generic.IDictionary<string, object>)ViewBag; %>
<html><body>
<p><%= viewBag["Header"] %></p>
<%= viewBag["Tables"] %>
<p><%= viewBag["LINK"] %></p>
<p><%= viewBag["Footer"] %></p>
</body></html>
