<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucClaimGuide" %>
