<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Modules.RENNEFEN.GlCompanyMappingSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Company Mapping" />
<div id="DivTop" runat="server"></div>
<asp:GridView ID="gvCompany" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvCompany_RowDataBound" OnRowUpdating="gvCompany_RowUpdating" OnRowEditing="gvCompany_RowEditing" OnRowCancelingEdit="gvCompany_RowCancelingEdit"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:BoundField HeaderText="Company" DataField="CODE" ReadOnly="true" />
<asp:TemplateField HeaderText="Map Code"><ItemTemplate><asp:Label ID="lblMapCode" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlMapCode" runat="server" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
</form>
</body>
</html>
