<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.ScanEdit" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:HiddenField ID="hidBatchNo" runat="server" />
<asp:HiddenField ID="hidEmpName" runat="server" />
<asp:HiddenField ID="hidEmpNo" runat="server" />
<asp:HiddenField ID="hidDate" runat="server" />
<asp:Label ID="lblDate" runat="server" />
<asp:Label ID="lblEmp" runat="server" />
<c0:CustomGridView ID="gvJournal" runat="server" OnRowDataBound="gvJournal_RowDataBound" />
<asp:LinkButton ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
<asp:LinkButton ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
<asp:LinkButton ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
<asp:LinkButton ID="btnBackToDay" runat="server" Text="btnBackToDay" OnClick="btnBackToDay_Click" />
</form>
</body>
</html>
