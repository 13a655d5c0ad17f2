<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Web.Controls.GanttGridView" %>
<asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" OnRowDataBound="gv_RowDataBound" />
