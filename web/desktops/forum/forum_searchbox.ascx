<%@ Control Language="C#" Inherits="Forum.forum_searchbox" %>
<div class="searchbox"><asp:TextBox ID="txtWhat" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></div>
