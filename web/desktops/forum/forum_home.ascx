<%@ Control Language="C#" Inherits="Forum.forum_home" %>
<asp:HyperLink ID="lnkAdmin" runat="server" Text="Forum administration" />
<asp:Xml ID="xmlTransformer" runat="server" />
