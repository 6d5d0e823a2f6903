<%@ Control Language="C#" Inherits="Forum.forum_breadcrumb" %>
<div class="breadcrumb"><asp:HyperLink ID="lnkHome" runat="server" Text="Forum" />
<asp:HyperLink ID="lnkForum" runat="server" Visible="false" /> <asp:Label ID="lblTopicName" runat="server" Visible="false" /></div>
