<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TravelCalendar" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Employee" PageName="Travel Calendar" />
<div id="secForm" runat="server"></div>
<asp:Button ID="btnPrevMonth" runat="server" Text="Previous Month" OnClick="btnPrevMonth_OnClick" />
<asp:Button ID="btnNextMonth" runat="server" Text="Next Month" OnClick="btnNextMonth_OnClick" />
Week <asp:DropDownList ID="ddlPeriod" runat="server" AutoPostBack="true" />
<asp:CheckBox ID="chkCurrentWeek" runat="server" Text="Current Week" AutoPostBack="true" />
<asp:UpdatePanel ID="updatepanelDiv" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<lx:DataCalendar ID="dcEntry" runat="server" FirstDayOfWeek="Sunday" DayField="EventDay" OnPreRender="dcEntry_PreRender" OnItemDataBound="dcEntry_ItemDataBound"><ItemTemplate>
<asp:GridView ID="gvTravelCal" runat="server" OnRowDataBound="gvTravelCal_RowDataBound" AutoGenerateColumns="false" ShowHeader="false"><Columns><asp:TemplateField><ItemTemplate>
<asp:Panel ID="pnlEvent" runat="server"><asp:Repeater ID="RepCal" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("InnerVal") %>'><ItemTemplate><div><%# DataBinder.Eval(Container.DataItem, "EventTitle") %></div></ItemTemplate></asp:Repeater></asp:Panel>
</ItemTemplate></asp:TemplateField></Columns></asp:GridView>
</ItemTemplate></lx:DataCalendar>
</form>
</body>
</html>
