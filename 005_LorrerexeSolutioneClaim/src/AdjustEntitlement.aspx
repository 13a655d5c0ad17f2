<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.AdjustEntitlement" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<table id="tbControl" runat="server"><tr><td></td></tr></table>
<table><tr><td id="trYear" runat="server">Year <asp:DropDownList ID="ddlYear" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr><td id="tdEmp" runat="server">Employee <asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr><td id="tdClaimCode" runat="server">Claim <asp:DropDownList ID="ddlClaimCode" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlClaimCode_OnSelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvEntitlement" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvEntitlement_RowDataBound" OnRowEditing="gvEntitlement_RowEditing" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowUpdating="gvEntitlement_RowUpdating" OnRowDeleting="gvEntitlement_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Year"><ItemTemplate><asp:Label ID="lblYear" runat="server" Text='<%# Eval("YEAR") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlYear" runat="server" DataSource='<%# DtYear %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Employee"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlEmpNo" runat="server" DataSource='<%# DtEmployee %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlClaimCode" runat="server" DataSource='<%# DtClaimCode %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblEntitlement" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneEntitle" runat="server" Text='<%# Eval("ENTITLE") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
<lx:TSButton ID="btnCopy" runat="server" OnClick="btnCopy_Click" Text="Copy Last Year" />
<lx:TSButton ID="btnUpload" runat="server" OnClick="btnUpload_Click" Text="Upload" />
</form>
</body>
</html>
