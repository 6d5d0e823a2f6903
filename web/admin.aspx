<%@ Page Language="C#" Inherits="cylaria.Control.vsadmin" %>
<!DOCTYPE html>
<html>
<head id="head" runat="server">
<title>Administration</title>
<asp:PlaceHolder ID="phMetaData" runat="server" />
</head>
<body>
<form id="adminForm" runat="server">
<asp:PlaceHolder ID="phHeader" runat="server" />
<div class="admin_panel"><asp:PlaceHolder ID="phAdminPanel" runat="server" /></div>
<asp:PlaceHolder ID="phFooter" runat="server" />
</form>
</body>
</html>
