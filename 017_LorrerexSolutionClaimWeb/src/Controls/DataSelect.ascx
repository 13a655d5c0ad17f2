<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Controls.BaseDataSelect" %>
<div id="dvError" runat="server" visible="false"></div>
<asp:DataList ID="dlDataSelect" runat="server">
    <ItemTemplate>
        <asp:Label ID="lblDesc" runat="server" Text='<%# Eval("DESCRIPTION") %>' />
        <asp:DropDownList ID="ddl" runat="server" />
        <asp:HiddenField ID="hidIndex" runat="server" Value='<%# Eval("INDEX") %>' />
        <asp:HiddenField ID="hidSelectedValue" runat="server" Value='<%# Eval("SELECTED_VALUE") %>' />
        <asp:HiddenField ID="hidEnabled" runat="server" Value='<%# Eval("ENABLED") %>' />
    </ItemTemplate>
</asp:DataList>
