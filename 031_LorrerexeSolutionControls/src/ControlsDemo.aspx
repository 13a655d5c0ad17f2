<%@ Page Language="C#" %>
<%-- 031's library user controls, each once with data (eSolution/Controls/ControlsDemo.aspx, signed in). --%>
<%@ Import Namespace="System.Data" %>
<%@ Register TagPrefix="uc" TagName="ApplicationMenu" Src="ApplicationMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="BarChart" Src="BarChart.ascx" %>
<%@ Register TagPrefix="uc" TagName="CodeEditControl" Src="CodeEditControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="EmpPopUpSearch" Src="EmpPopUpSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="ListBoxEditor" Src="ListBoxEditor.ascx" %>
<%@ Register TagPrefix="uc" TagName="MultiTextBox" Src="MultiTextBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavBar" Src="NavBar.ascx" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        ucChart.ImageURL = "~/Controls/";
        ucChart.ImageName = "demo_chart";
        ucChart.Interval = 1;
        ucChart.Values = new int[] { 12, 30, 7, 21, 16 };
        ucChart.Labels = new string[] { "Jan", "Feb", "Mar", "Apr", "May" };
        if (IsPostBack) return;
        DataTable codes = new DataTable();
        codes.Columns.Add("CODE"); codes.Columns.Add("DESC");
        codes.Rows.Add("ANNU", "Annual Leave"); codes.Rows.Add("MED", "Medical Leave");
        GridView grid = (GridView)ucCode.FindControl("clGridView");
        grid.DataSource = codes; grid.DataBind();
        ucList.Items = new ListItemCollection { new ListItem("Demo Employee", "E001"), new ListItem("Demo Supervisor", "E002") };
        DataTable structure = new DataTable();
        structure.Columns.Add("Name"); structure.Columns.Add("Phone");
        structure.Rows.Add("[#WIDTH:150]", "[#MAXLENGTH:12]");
        ucText.Vertical = false; ucText.ShowHeader = true; ucText.ShowRowID = true; ucText.FixRowNo = true; ucText.RowNo = 3;
        ucText.DataStructure = structure;
        ucText.PerformStructure();
        DataTable contacts = structure.Clone();
        contacts.Rows.Add("Demo Employee", "6123 4567"); contacts.Rows.Add("Demo Supervisor", "6765 4321");
        ucText.DataSource = contacts;
        ucText.PerformDataBind();
    }
    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (IsPostBack) return;
        ucApp.LoadMenuItem();
        ucApp.FindControl("mnuApplication").Visible = true;
        ucEmp.BindEmployee("E002");
    }
</script>
<html>
<head runat="server"><title>Controls</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<h3>NavBar</h3><uc:NavBar ID="ucNav" runat="server" AddButton="true" SaveButton="true" ResetButton="true" />
<h3>ApplicationMenu</h3><uc:ApplicationMenu ID="ucApp" runat="server" />
<h3>BarChart</h3><uc:BarChart ID="ucChart" runat="server" Width="400" Height="240" />
<h3>CodeEditControl</h3><uc:CodeEditControl ID="ucCode" runat="server" />
<h3>EmpPopUpSearch</h3><uc:EmpPopUpSearch ID="ucEmp" runat="server" />
<h3>ListBoxEditor</h3><uc:ListBoxEditor ID="ucList" runat="server" />
<h3>MultiTextBox</h3><uc:MultiTextBox ID="ucText" runat="server" />
</form>
</body>
</html>
