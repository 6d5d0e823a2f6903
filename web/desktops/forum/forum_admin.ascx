<%@ Control Language="C#" Inherits="Forum.forum_admin" %>
<h2>Forum administration</h2>
<asp:HyperLink ID="lnkCatNew" runat="server" Text="New category" />
<asp:Xml ID="xmlTransformer" runat="server" />
