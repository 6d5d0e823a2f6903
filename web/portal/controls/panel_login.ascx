<%@ Control Language="C#" Inherits="cylaria.Control.panel_login" %>
<asp:HyperLink ID="lnkLogin" runat="server" Text="Sign in" /> | <asp:HyperLink ID="lnkRegister" runat="server" Text="Register" />
