<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseOrgChart" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Org Chart</title></head>
<body>
<form id="form1" runat="server">
    <uc:SiteMapBar ID="SiteMapBar1" runat="server" />
    <table>
        <tr id="trMod" runat="server"><td><asp:Label ID="lblModule" runat="server" Text="Module" /></td><td><asp:DropDownList ID="ddlModule" runat="server" /></td></tr>
        <tr id="trCom" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company" /></td><td><asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" /></td></tr>
        <tr><td><asp:Label ID="lblDepartment" runat="server" Text="Department" /></td><td><asp:DropDownList ID="ddlDepartment" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" /></td></tr>
    </table>
    <div id="chart"></div>
</form>
<script type="text/javascript">
    // the chart data the page registers (getJson), drawn as a nested list
    function draw(n, parent) {
        var li = document.createElement('li'), kids = n.children || n.Children || [];
        li.textContent = [n.EMP_NAME || n.name || n.Name || n.id || '', n.OCCUPATION_CODE || n.title || ''].join(' - ');
        if (kids.length) { var ul = document.createElement('ul'); kids.forEach(function (k) { draw(k, ul); }); li.appendChild(ul); }
        parent.appendChild(li);
    }
    if (window.getJson) { var j = getJson(), root = document.createElement('ul'); (Array.isArray(j) ? j : [j]).forEach(function (n) { draw(n, root); }); document.getElementById('chart').appendChild(root); }
</script>
</body>
</html>
