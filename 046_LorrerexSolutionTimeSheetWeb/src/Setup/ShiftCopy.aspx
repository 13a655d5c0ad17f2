<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseShiftCopy" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Save As</title></head>
<body>
<%-- Shift Setup's Save As (ShiftCopy.aspx?id=<shift id>, in its dialog): the shift with its breaks, allowances, ratios and
     rounding copied to the work group, shift and day given here. --%>
<form id="form1" runat="server">
<input type="hidden" id="hidId" runat="server" />
<input type="hidden" id="hidWorkGroup" runat="server" />
<input type="hidden" id="hidShift" runat="server" />
<input type="hidden" id="hidWeekDay" runat="server" />
Work Group <asp:DropDownList ID="ddlWorkGroup" runat="server" />
Shift <asp:TextBox ID="txtShiftCode" runat="server" />
Day <asp:DropDownList ID="ddlWeekDay" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="Mon" /><asp:ListItem Value="Tue" /><asp:ListItem Value="Wed" /><asp:ListItem Value="Thu" /><asp:ListItem Value="Fri" /><asp:ListItem Value="Sat" /><asp:ListItem Value="Sun" /></asp:DropDownList>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
