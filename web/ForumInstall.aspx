<%@ Page Language="C#" Inherits="cylaria.Control.ForumInstall" %>
<!DOCTYPE html>
<html>
<head><title>Forum setup</title><link href="default.css" rel="stylesheet"></head>
<body>
<form id="installForm" runat="server">
<h1>Forum setup</h1>
<table class="form">
<tr><td>Database server</td><td><asp:TextBox ID="txtHost" runat="server" Text="127.0.0.1,1433" /></td></tr>
<tr><td>Database</td><td><asp:TextBox ID="txtDB" runat="server" Text="cylaria" /></td></tr>
<tr><td>Database user</td><td><asp:TextBox ID="txtUser" runat="server" /></td></tr>
<tr><td>Database password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Password of the user admin</td><td><asp:TextBox ID="txtAdminPwd" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:Button ID="btnInstall" runat="server" Text="Install" /></td></tr>
</table>
</form>
</body>
</html>
