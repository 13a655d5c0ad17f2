<%@ WebService Language="C#" Class="Lorrerex.Solution.TimeSheet.Web.Base.WebService.TimeSheetService" %>
