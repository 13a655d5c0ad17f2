<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.UserControl.ucClaimHeaderBar" %>
<div id="divTop" runat="server">Employee: <asp:Label ID="lblEmpNo" runat="server" />
<asp:ImageButton ID="btnEmployeeSelector" runat="server" AlternateText="Select Employee" OnClick="btnSearch_Click" />
<asp:Label ID="lblEmpName" runat="server" /></div>
<div id="divEntryOfficer" runat="server" visible="false">Employee: <asp:DropDownList ID="ddlEmpNo" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" />
<asp:Button ID="btnSelectEmp" runat="server" Text="Select" OnClick="btnSelect_Click" /></div>
Trans No: <asp:Label ID="lblTransNo" runat="server" />
