<%@ Page Language="C#" Inherits="Forum.avatar" %>
<!DOCTYPE html>
<html>
<head><title>Avatars</title></head>
<body>
<form id="form1" runat="server">
<asp:Xml ID="xmlTransformer" runat="server" />
</form>
</body>
</html>
