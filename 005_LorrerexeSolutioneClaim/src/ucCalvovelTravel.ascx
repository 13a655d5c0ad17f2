<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucCalvovelTravel" %>
<lx:WebCurrencyEdit ID="wceEstimateCost" runat="server" />
