<%@ Control Language="C#" Inherits="Forum.member_edit" %>
<h2>Forum profile</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" />
<table class="form">
<tr><td>User name</td><td><asp:Label ID="lblUserName" runat="server" /></td></tr>
<tr><td>Posts</td><td><asp:Label ID="lblPosts" runat="server" /></td></tr>
<tr><td>Slogan</td><td><asp:TextBox ID="txtSlogan" runat="server" /></td></tr>
<tr><td>Avatar</td><td><asp:TextBox ID="txtImageUrl" runat="server" /> <asp:HyperLink ID="lnkImage" runat="server" Text="Choose" /></td></tr>
<tr><td>Signature</td><td><asp:TextBox ID="txtSign" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td></tr>
</table>
