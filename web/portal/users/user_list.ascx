<%@ Control Language="C#" Inherits="cylaria.Admin.user_list" %>
<h2>Users</h2>
<asp:DataGrid ID="dgUsers" runat="server" CssClass="grid" />
