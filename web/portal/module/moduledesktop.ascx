<%@ Control Language="C#" Inherits="cylaria.Admin.moduledesktop" %>
<asp:PlaceHolder ID="placePortlet" runat="server" />
