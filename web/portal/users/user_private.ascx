<%@ Control Language="C#" Inherits="cylaria.Admin.user_private" %>
<h2>Your account</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" />
<table class="form">
<tr><td>User name</td><td><asp:Label ID="lblUserName" runat="server" /></td></tr>
<tr><td>Full name</td><td><asp:TextBox ID="txtFullName" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
<tr><td>New password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Confirm password</td><td><asp:TextBox ID="txtConfirm" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" /></td></tr>
</table>
