<%@ Control Language="C#" Inherits="cylaria.Admin.moduledesktop" %>
<asp:Panel ID="pnlList" runat="server" Visible="false">
<h2>Modules</h2>
<asp:Literal ID="ltrModules" runat="server" />
<asp:DropDownList ID="ddlDefinition" runat="server" /> <asp:Button ID="btnInstall" runat="server" Text="Install" />
</asp:Panel>
<asp:PlaceHolder ID="placePortlet" runat="server" />
