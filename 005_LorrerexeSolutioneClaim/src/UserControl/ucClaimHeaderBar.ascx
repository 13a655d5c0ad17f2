<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.UserControl.ucClaimHeaderBar" %>
<div id="divTop" runat="server"></div>
<asp:Label ID="lblEmpNo" runat="server" />
<asp:ImageButton ID="btnEmployeeSelector" runat="server" />
<asp:Label ID="lblEmpName" runat="server" />
<div id="divEntryOfficer" runat="server"></div>
<asp:DropDownList ID="ddlEmpNo" runat="server" />
<asp:Button ID="btnSelectEmp" runat="server" />
<asp:Label ID="lblTransNo" runat="server" />
