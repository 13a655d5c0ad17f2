<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.Pager" %>
Page <asp:DropDownList ID="ddlPageNumber" runat="server" OnSelectedIndexChanged="ddlPageNumber_SelectedIndexChanged" AutoPostBack="true" />
of <asp:Label ID="lblShowRecords" runat="server" />
<asp:LinkButton ID="lnkFirstPage" runat="server" Text="First" OnClick="lnkGOFPage_Click" />
<asp:LinkButton ID="lnkPreviousPage" runat="server" Text="Previous" OnClick="lnkGOFPage_Click" />
<asp:LinkButton ID="lnkNextPage" runat="server" Text="Next" OnClick="lnkGOFPage_Click" />
<asp:LinkButton ID="lnkLastPage" runat="server" Text="Last" OnClick="lnkGOFPage_Click" />
Page Size <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>10</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>100</asp:ListItem></asp:DropDownList>
