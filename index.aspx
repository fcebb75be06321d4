<%@ Page Language="C#" AutoEventWireup="true" Inherits="index" %>
<html>
<head runat="server">
    <title>SMS Service</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Login ID="Login1" runat="server" OnAuthenticate="Login1_Authenticate"
            OnLoggedIn="Login1_LoggedIn" OnLoggingIn="Login1_LoggingIn" />
    </form>
</body>
</html>
