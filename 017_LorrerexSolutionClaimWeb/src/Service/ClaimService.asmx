<%@ WebService Language="C#" Class="Lorrerex.Solution.Claim.Web.Service.ClaimService" %>
