<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.EmployeeList" %>
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:TextBox ID="txtCode" runat="server" />
<asp:TextBox ID="txtValue" runat="server" />
<asp:Label ID="hidParamStr" runat="server" style="display:none" />
