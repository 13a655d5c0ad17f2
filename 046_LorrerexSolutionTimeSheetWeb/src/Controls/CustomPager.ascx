<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Web.Controls.CustomPager" %>
<asp:Label ID="lblShowPage" runat="server" Text="Page" />
<asp:DropDownList ID="ddlPageNumber" runat="server" OnSelectedIndexChanged="ddlPageNumber_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblOf" runat="server" Text="of" />
<asp:Label ID="lblShowRecords" runat="server" />
<asp:Label ID="lblPages" runat="server" />
<div id="spTotalRecord" runat="server"></div>
<asp:Label ID="valTotalRecord" runat="server" />
<asp:Label ID="lblTotalRecord" runat="server" />
<table><tr><td id="tdPreviousNext" runat="server"></td></tr></table>
<asp:LinkButton ID="lnkFirstPage" runat="server" Text="First" OnClick="lnkGOFPage_Click" />
<asp:LinkButton ID="lnkPreviousPage" runat="server" Text="Previous" OnClick="lnkGOFPage_Click" />
<asp:LinkButton ID="lnkNextPage" runat="server" Text="Next" OnClick="lnkGOFPage_Click" />
<asp:LinkButton ID="lnkLastPage" runat="server" Text="Last" OnClick="lnkGOFPage_Click" />
<asp:Label ID="lblDisplay" runat="server" Text="Page Size" />
<asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true">
    <asp:ListItem>5</asp:ListItem><asp:ListItem Selected="True">10</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>25</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>100</asp:ListItem><asp:ListItem>500</asp:ListItem>
</asp:DropDownList>
<asp:Label ID="lblRecPerPage" runat="server" />
