<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Controls.BaseApprovalStatus" %>
<asp:Literal ID="ltApprovalStatus" runat="server" />
