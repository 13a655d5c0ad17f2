<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eLeave.m.Controls.Footer" %>
<a id="lnkTab0" runat="server">Tab0</a>
<a id="lnkTab1" runat="server">Tab1</a>
<a id="lnkTab2" runat="server">Tab2</a>
<a id="lnkTab3" runat="server">Tab3</a>
