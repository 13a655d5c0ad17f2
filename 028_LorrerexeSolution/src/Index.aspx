<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Index" %>
<html>
<head runat="server"><title></title></head>
<frameset rows="<%= TopFrameHeight %>,*">
<frame name="topframe" src="TopNew.aspx" scrolling="no" />
<frameset cols="<%= LeftFrameWidth %>,*">
<frame name="leftframe" src="<%= LeftFramePage %>" scrolling="<%= LeftFrameScroll %>" />
<frame name="mainframe" src="<%= MainFrame %>" />
</frameset>
</frameset>
</html>
