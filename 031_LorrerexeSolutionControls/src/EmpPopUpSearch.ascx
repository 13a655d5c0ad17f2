<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.EmpPopUpSearch" %>
<input type="text" id="txtCode" runat="server" /><input type="text" id="txtValue" runat="server" />
<img id="imgSearch" runat="server" alt="Search" src="~/img/magnify.gif" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
