<%@ Control Language="C#" Inherits="Forum.member_info" %>
<h2>Member</h2>
<table class="form">
<tr><td rowspan="6"><asp:Image ID="imgPhoto" runat="server" /></td><td>User name</td><td><asp:Label ID="lblUserName" runat="server" /></td></tr>
<tr><td>Full name</td><td><asp:Label ID="lblFullName" runat="server" /></td></tr>
<tr><td>Posts</td><td><asp:Label ID="lblPosts" runat="server" /></td></tr>
<tr><td>Slogan</td><td><asp:Label ID="lblSlogan" runat="server" /></td></tr>
<tr><td>Registered</td><td><asp:Label ID="lblRegistedDate" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:HyperLink ID="lnkEmail" runat="server" /></td></tr>
</table>
<asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" Visible="false" />
