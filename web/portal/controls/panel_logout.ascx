<%@ Control Language="C#" Inherits="cylaria.Control.panel_logout" %>
<asp:HyperLink ID="lnkPrivateInfo" runat="server" /> | <asp:HyperLink ID="lnkLogOut" runat="server" Text="Sign out" />
