<%@ Page Language="C#" Inherits="Lorrerex.Solution.Web.Misc.Notify.ViewPage" %>
<%-- CasualLabour's ApproveEvent mail (010 Notify.ApproveEvent, subject "Event Has Been Approved"), rendered by 050's Sender from the ViewBag 010's EventNotify gives. --%>
<% var viewBag = (System.Collections.Generic.IDictionary<string, object>)ViewBag; %>
<html><body>
<p>An event has been approved.</p>
<p>Event: <%= viewBag["EventTitle"] %>, <%= viewBag["EventStartDate"] %> to <%= viewBag["EventEndDate"] %>, cost centre <%= viewBag["EventCostCentre"] %>, location <%= viewBag["EventLocation"] %>, pax <%= viewBag["EventPax"] %>, <%= viewBag["EventDescription"] %></p>
<p><%= viewBag["LINK"] %></p>
</body></html>
