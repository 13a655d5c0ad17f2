<%@ Page Language="C#" %>
<%-- Where sign-out and an expired session end (the code redirects here): back to the sign-in page. --%>
<html>
<head><meta http-equiv="refresh" content="0;url=SignIn.aspx" /><title></title></head>
<body><a href="SignIn.aspx">Sign in</a></body>
</html>
