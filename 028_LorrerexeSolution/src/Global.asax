<%@ Application Language="C#" Inherits="Lorrerex.eSolution.Global" %>
