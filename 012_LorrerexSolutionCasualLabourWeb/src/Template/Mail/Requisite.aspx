<%@ Page Language="C#" Inherits="Lorrerex.Solution.Web.Misc.Notify.ViewPage" %>
<%-- CasualLabour's Requisite mail (010 Notify.Requisite, subject "Online CasualLabour Requisition."), rendered by 050's Sender from the ViewBag 010's Notify gives. --%>
<% var viewBag = (System.Collections.Generic.IDictionary<string, object>)ViewBag; %>
<html><body>
<p>You are requested for casual labour.</p>
<p>Employee: <%= viewBag["EmpName"] %> [<%= viewBag["EmpNo"] %>], <%= viewBag["Date"] %>, <%= viewBag["StartTime"] %> - <%= viewBag["EndTime"] %></p>
<p><%= viewBag["LINK"] %></p>
</body></html>
