<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.SiteMapBar" %>
