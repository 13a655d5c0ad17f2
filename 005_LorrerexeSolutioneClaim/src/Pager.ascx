<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.Pager" %>
<asp:DropDownList ID="ddlPageNumber" runat="server" OnSelectedIndexChanged="ddlPageNumber_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblShowRecords" runat="server" />
<asp:LinkButton ID="lnkFirstPage" runat="server" />
<asp:LinkButton ID="lnkPreviousPage" runat="server" />
<asp:LinkButton ID="lnkNextPage" runat="server" />
<asp:LinkButton ID="lnkLastPage" runat="server" />
<asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>10</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>100</asp:ListItem></asp:DropDownList>
