<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EntryOfficerSelectEmp" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
Employee <asp:DropDownList ID="ddlEntryEmpNo" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" />
<lx:TSButton ID="btnProceedEntryOfficer" runat="server" Text="Proceed" OnClick="btnProceedEntryOfficer_Click" />
</form>
</body>
</html>
