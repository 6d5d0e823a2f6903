<%@ Page Language="C#" Inherits="cylaria.Control.ImageGalery" %>
<!DOCTYPE html>
<html>
<head><title>Images</title></head>
<body>
<form id="galeryForm" runat="server" enctype="multipart/form-data">
<asp:Literal ID="ltrImages" runat="server" />
<p><asp:FileUpload ID="fileImage" runat="server" /> <asp:Button ID="btnUpload" runat="server" Text="Upload" />
<asp:Label ID="lblMessage" runat="server" CssClass="error" /></p>
</form>
</body>
</html>
