<%@ Control Language="C#" Inherits="Forum.topic_lastest" %>
<asp:Xml ID="xmlTransformer" runat="server" />
