<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Application.BaseClaimViewApproved" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Solution.Claim.Web.Controls" Assembly="Lorrerex.Solution.Claim.Web" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ApprovalStatus" Src="~/Controls/ApprovalStatus/ApprovalStatus.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>View Approved Claim</title>
    <script src="../../js/jquery.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <uc:DataFilter ID="dfMapping" runat="server" />
        <asp:Label ID="lblClaimCode" runat="server" Text="Claim" />
        <c1:UiMultiSelect ID="ddlClaimCode" runat="server" OnSelectChanged="ddlClaimCode_SelectChanged" />
        <asp:Label ID="lblPeriod" runat="server" Text="Year" />
        <asp:DropDownList ID="ddlPeriodYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPeriodYear_SelectedIndexChanged" />
        <asp:Label ID="lblStatus" runat="server" Text="Status" />
        <asp:DropDownList ID="ddlStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" />
        <asp:Label ID="lblQueryTransNo" runat="server" Text="Trans No" AssociatedControlID="txtTransNo" />
        <c1:CustomTextBox ID="txtTransNo" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
        <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        <asp:GridView ID="gvClaim" runat="server" AutoGenerateColumns="false" AllowPaging="true"
            DataKeyNames="CLAIM_APPROVED,STATUS,EMP_NO,MEDICAL_CODE,EMP_NAME,CLAIM_TYPE,STATUS_CODE"
            OnRowCommand="gvClaim_RowCommand" OnRowDataBound="gvClaim_RowDataBound">
            <Columns>
                <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkRow" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:HyperLink ID="hplDetail" runat="server" Text="Detail" NavigateUrl="#" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Created"><ItemTemplate><asp:Label ID="lblCreationDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Trans No"><ItemTemplate><asp:Label ID="lblTransNo" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Total"><ItemTemplate><asp:Label ID="lblTotalAmount" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Claimable"><ItemTemplate><asp:Label ID="lblClaimableAmount" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Submitted By"><ItemTemplate><asp:Label ID="lblSubmittedBy" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Submitted"><ItemTemplate><asp:Label ID="lblSubmissionDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Last Action By"><ItemTemplate><asp:Label ID="lblLastActionBy" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Last Action"><ItemTemplate><asp:Label ID="lblLastActionDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Approval Status"><ItemTemplate><uc:ApprovalStatus ID="asApprover" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Print"><ItemTemplate><asp:ImageButton ID="btnPrint" runat="server" ImageUrl="~/Images/Copy.png" AlternateText="Print" ToolTip="Print" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:CustomPager ID="pager" runat="server" OnPageChanged="pager_PageChanged" />
        <c0:StatusLegend ID="legend" runat="server" />
        <%-- The Detail pop-up: its script places the cell's copy on CellLayer and the lines on popupPanel. --%>
        <div id="CellLayer" style="display:none; position:absolute; background:#fff;"></div>
        <c0:PopupPanel ID="popupPanel" runat="server" style="display:none; position:absolute; background:#fff; border:1px solid #999;" />
    </form>
</body>
</html>
