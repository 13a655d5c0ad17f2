<%@ Page Language="C#" Inherits="Lorrerex.Solution.Web.Misc.Notify.ViewPage" %>
<%-- CasualLabour's Pending mail (010 Notify.Pending, subject "CasualLabour Is Pending For ... Approver"), rendered by 050's Sender from the ViewBag 010's Notify gives. --%>
<% var viewBag = (System.Collections.Generic.IDictionary<string, object>)ViewBag; %>
<html><body>
<p>A casual labour record is pending your approval.</p>
<p>Employee: <%= viewBag["EmpName"] %> [<%= viewBag["EmpNo"] %>], <%= viewBag["Date"] %>, event <%= viewBag["EventCode"] %>, shift <%= viewBag["ShiftStartTime"] %> - <%= viewBag["ShiftEndTime"] %>, cost centre <%= viewBag["CostCentreCode"] %>, location <%= viewBag["LocationCode"] %></p>
<p><%= viewBag["LINK"] %></p>
</body></html>
