<%@ Control Language="C#" Inherits="cylaria.Admin.admindesktop" %>
<asp:PlaceHolder ID="placePortlet" runat="server" />
