<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eCrew.UserControl.CrewList" %>
<asp:TextBox ID="txtCode" runat="server" Columns="10" />
<asp:TextBox ID="txtValue" runat="server" />
<asp:HiddenField ID="hidRig" runat="server" />
<asp:HiddenField ID="hidShift" runat="server" />
<asp:HiddenField ID="hidCrewGroup" runat="server" />
<asp:HiddenField ID="hidParamStr" runat="server" />
