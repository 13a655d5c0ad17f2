<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseTiming" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Timing</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript">
// A punch's picture (its IMAGE_ID link): the page method GetImage writes it out and gives its path under TimeSheet.
function showImage(id) {
    $.ajax({
        type: 'POST', url: location.pathname + '/GetImage', contentType: 'application/json; charset=utf-8', dataType: 'json',
        data: JSON.stringify({ id: String(id) }),
        success: function (r) { if (r.d) window.open(r.d.replace(/\\/g, '/'), '_blank'); }
    });
}
</script>
<form id="form1" runat="server">
<%-- The punches (journal, its "journal" layout) of the time sheet day ?id= and of the day after. --%>
<h4>Day</h4>
<asp:GridView ID="gvFirstDayHistory" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowDataBound="gvFirstDayHistory_RowDataBound" />
<h4>Next Day</h4>
<asp:GridView ID="gvSecondDayHistory" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowDataBound="gvSecondDayHistory_RowDataBound" />
</form>
</body>
</html>
