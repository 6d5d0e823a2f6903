<%@ Control Language="C#" Inherits="Forum.forum_home_setting" %>
<h2>Forum settings</h2>
<table class="form">
<tr><td>Home desktop</td><td><asp:DropDownList ID="ddlHome" runat="server" /></td></tr>
<tr><td>Board desktop</td><td><asp:DropDownList ID="ddlForum" runat="server" /></td></tr>
<tr><td>Topic desktop</td><td><asp:DropDownList ID="ddlTopic" runat="server" /></td></tr>
<tr><td>Search desktop</td><td><asp:DropDownList ID="ddlSearch" runat="server" /></td></tr>
<tr><td>Template</td><td><asp:DropDownList ID="ddlSkin" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td></tr>
</table>
