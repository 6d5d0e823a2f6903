<%@ Control Language="C#" Inherits="cylaria.Admin.user_register" %>
<h2>Register</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" />
<table class="form">
<tr><td>User name</td><td><asp:TextBox ID="txtUserName" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Confirm password</td><td><asp:TextBox ID="txtConfirm" runat="server" TextMode="Password" /></td></tr>
<tr><td>Full name</td><td><asp:TextBox ID="txtFullName" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
<tr><td><img src="<%= ResolveUrl("~/ImageCodeConfirm.aspx") %>" alt="code"></td><td><asp:TextBox ID="txtCode" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btnRegister" runat="server" Text="Register" /></td></tr>
</table>
