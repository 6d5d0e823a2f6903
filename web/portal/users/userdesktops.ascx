<%@ Control Language="C#" Inherits="cylaria.Admin.userdesktops" %>
<asp:PlaceHolder ID="placePortlet" runat="server" />
