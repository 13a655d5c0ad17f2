<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.CustomPager" %>
<asp:LinkButton ID="lnkFirstPage" runat="server" Text="First" OnClick="lnkGOFPage_Click" />
<asp:LinkButton ID="lnkPreviousPage" runat="server" Text="Previous" OnClick="lnkGOFPage_Click" />
Page <asp:DropDownList ID="ddlPageNumber" runat="server" OnSelectedIndexChanged="ddlPageNumber_SelectedIndexChanged" AutoPostBack="true" />
of <asp:Label ID="lblShowRecords" runat="server" />
<asp:LinkButton ID="lnkNextPage" runat="server" Text="Next" OnClick="lnkGOFPage_Click" />
<asp:LinkButton ID="lnkLastPage" runat="server" Text="Last" OnClick="lnkGOFPage_Click" />
<asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true">
<asp:ListItem Value="10" /><asp:ListItem Value="20" Selected="True" /><asp:ListItem Value="50" /><asp:ListItem Value="100" />
</asp:DropDownList> per page
