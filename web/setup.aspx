<%@ Page Language="C#" Inherits="cylaria.Control.vsSetup" %>
<!DOCTYPE html>
<html>
<head id="head" runat="server">
<title>Portal setup</title>
<link href="default.css" rel="stylesheet">
</head>
<body>
<form id="setupForm" runat="server">
<h1>Portal setup</h1>
<asp:Label ID="lblError" runat="server" CssClass="error" Visible="false" />
<table class="form">
<tr><td>Site</td><td><asp:Label ID="lblSiteName" runat="server" /></td></tr>
<tr><td>Title</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
<tr><td>Admin user</td><td><asp:TextBox ID="txtUserAdmin" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Confirm password</td><td><asp:TextBox ID="txtConfirm" runat="server" TextMode="Password" /></td></tr>
<tr><td>Full name</td><td><asp:TextBox ID="txtFullName" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSetup" runat="server" Text="Setup" /></td></tr>
</table>
</form>
</body>
</html>
