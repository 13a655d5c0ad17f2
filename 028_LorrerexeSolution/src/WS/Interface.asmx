<%@ WebService Language="C#" Class="Lorrerex.eSolution.WS.Interface" %>
