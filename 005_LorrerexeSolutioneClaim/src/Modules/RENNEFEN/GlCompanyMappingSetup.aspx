<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Modules.RENNEFEN.GlCompanyMappingSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="DivTop" runat="server"></div>
<asp:GridView ID="gvCompany" runat="server" OnRowDataBound="gvCompany_RowDataBound" OnRowUpdating="gvCompany_RowUpdating" OnRowEditing="gvCompany_RowEditing" OnRowCancelingEdit="gvCompany_RowCancelingEdit" />
</form>
</body>
</html>
