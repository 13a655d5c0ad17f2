<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Web.Controls.DatePicker" %>
<asp:TextBox ID="txtDatePicker" runat="server" /><asp:HiddenField ID="hidDatePicker" runat="server" />
<asp:ImageButton ID="imgbtnClear" runat="server" AlternateText="Clear" />
