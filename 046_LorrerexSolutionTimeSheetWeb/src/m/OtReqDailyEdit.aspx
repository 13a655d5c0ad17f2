<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.OtReqDailyEdit" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:Label ID="lblAmendment" runat="server" Text="OT Requisition" />
<p><asp:Label ID="lblDisplayEmp" runat="server" Text="Employee" /> <asp:Label ID="lblEmpInfo" runat="server" /></p>
<p><asp:Label ID="lblDisplayDate" runat="server" Text="Date" /> <asp:Label ID="lblDate" runat="server" /></p>
<p><asp:Label ID="lblDisplayStatus" runat="server" Text="Status" /> <asp:Label ID="lblStatus" runat="server" /></p>
<p><asp:Label ID="lblDisplayShiftHrs" runat="server" Text="Shift" /> <asp:Label ID="lblShiftIn" runat="server" /> - <asp:Label ID="lblShiftOut" runat="server" />
<asp:Label ID="lblDay2Breakline" runat="server" Visible="false" /> <asp:Label ID="lblIsCrossNightShift" runat="server" Visible="false" /></p>
<p><asp:Label ID="lblDisplayWorkHrs" runat="server" Text="Time" /> <input type="text" id="txtTimeIn" runat="server" /> - <input type="text" id="txtTimeOut" runat="server" /></p>
<p><asp:Label ID="lblError" runat="server" ForeColor="Red" /></p>
<p><asp:Label ID="lblDisplayOtHrs" runat="server" Text="OT Hours" /> <asp:Label ID="lblOTHrs" runat="server" /></p>
<p><asp:Label ID="lblDisplayDeducted" runat="server" Text="Deducted / Break" /> <asp:TextBox ID="txtDeduction" runat="server" /> <asp:TextBox ID="txtBreak" runat="server" /></p>
<p><asp:Label ID="lblDisplayRemark" runat="server" Text="Remark" /> <asp:TextBox ID="txtRemark" runat="server" /></p>
<p><asp:Label ID="lblDisplaySupRemark" runat="server" Text="Supervisor Remark" /> <asp:TextBox ID="txtApprRemark" runat="server" /></p>
<button id="btnSave" runat="server" onserverclick="BtnSave_Click">Save</button>
<button id="btnCancel" runat="server" onserverclick="btnCancel_Click">Cancel</button>
</asp:Content>
