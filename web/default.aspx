<%@ Page Language="C#" Inherits="cylaria.Control.vsdefault" %>
<%@ Register TagPrefix="vs" Namespace="cylaria.Core" Assembly="cylaria.Core" %>
<!DOCTYPE html>
<html>
<head id="head" runat="server">
<title id="title" runat="server"></title>
<asp:PlaceHolder ID="phMetaData" runat="server" />
</head>
<body>
<vs:vsHtmlForm ID="aspnetForm" runat="server">
<asp:PlaceHolder ID="phAdmin" runat="server" />
<asp:PlaceHolder ID="phDesktop" runat="server" />
</vs:vsHtmlForm>
</body>
</html>
