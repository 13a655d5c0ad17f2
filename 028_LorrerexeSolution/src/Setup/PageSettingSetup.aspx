<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.PageSettingSetup" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:DropDownList ID="ddlViewType" runat="server" OnSelectedIndexChanged="ddlViewType_SelectedIndexChanged" AutoPostBack="true" />
<input type="hidden" id="hidColumns" runat="server" />
<lx:CustomGridView ID="gvSetting" runat="server" OnRowDataBound="gvSetting_RowDataBound" />
<input type="hidden" id="hidPage" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</form>
</body>
</html>
