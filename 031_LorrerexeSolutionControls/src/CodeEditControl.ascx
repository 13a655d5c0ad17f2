<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.CodeEditControl" %>
<lx:CustomGridView ID="clGridView" runat="server" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowDataBound="clGridView_RowDataBound" />
