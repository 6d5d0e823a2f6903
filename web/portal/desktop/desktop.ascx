<%@ Control Language="C#" Inherits="cylaria.Admin.desktop" %>
<asp:Literal ID="ltrList" runat="server" />
<asp:Panel ID="pnlSite" runat="server">
<table class="form">
<tr><td>Site</td><td><asp:Label ID="lblSiteName" runat="server" /></td></tr>
<tr><td>Title</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
<tr><td>Skin</td><td><asp:TextBox ID="txtSkin" runat="server" /></td></tr>
<tr><td>Nick</td><td><asp:TextBox ID="txtNick" runat="server" /></td></tr>
<tr><td>Transfer</td><td><asp:TextBox ID="txtTransfer" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" /> <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClientClick="return confirm('Delete this site?');" /></td></tr>
</table>
</asp:Panel>
