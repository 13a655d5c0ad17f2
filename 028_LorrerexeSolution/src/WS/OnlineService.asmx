<%@ WebService Language="C#" Class="Lorrerex.eSolution.WS.OnlineService" %>
