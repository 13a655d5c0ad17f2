<%@ Application Language="C#" Inherits="Lorrerex.Solution.Web.Global" %>
