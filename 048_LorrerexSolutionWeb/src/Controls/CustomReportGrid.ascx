<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Web.Controls.CustomReportGrid" %>
<%-- 052's report grid: a sortable, searchable, paged table (its client script ~/Controls/CustomReportGrid/script.js is not in the first commit). --%>
<asp:HiddenField ID="hidEnableSearch" runat="server" /><asp:HiddenField ID="hidSumColIndexes" runat="server" /><asp:HiddenField ID="hidAvgColIndexes" runat="server" />
<asp:HiddenField ID="hidEnableSorting" runat="server" /><asp:HiddenField ID="hidNoSortColIndex" runat="server" />
<asp:HiddenField ID="hidGridViewHeight" runat="server" /><asp:HiddenField ID="hidGridViewWidth" runat="server" />
<div id="divSearch" runat="server">Search <select id="ddlFilterCols" runat="server"></select> <input type="text" id="txtSearch" runat="server" /> <a id="lkReset" runat="server">Reset</a></div>
<div>Records <span id="startrecord" runat="server"></span> - <span id="endrecord" runat="server"></span> of <span id="totalrecords" runat="server"></span></div>
<div id="dvGridView" runat="server"><asp:GridView ID="gv" runat="server" OnRowDataBound="gv_RowDataBound" /></div>
<div id="tablenav" runat="server">
    <input type="submit" id="btnFirst" runat="server" value="First" /> <input type="submit" id="btnPrevious" runat="server" value="Previous" />
    <input type="submit" id="btnNext" runat="server" value="Next" /> <input type="submit" id="btnLast" runat="server" value="Last" />
    Page <select id="pagedropdown" runat="server"></select> <span id="currentpage" runat="server"></span> / <span id="totalpages" runat="server"></span>
    <select id="ddlPageSize" runat="server"><option value="5">5</option><option value="10" selected="selected">10</option><option value="20">20</option></select>
</div>
