<%@ Control Language="C#" Inherits="cylaria.Admin.user_login" %>
<h2>Sign in</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" />
<table class="form">
<tr><td>User name</td><td><asp:TextBox ID="txtUserName" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:Button ID="btnLogin" runat="server" Text="Sign in" /></td></tr>
</table>
