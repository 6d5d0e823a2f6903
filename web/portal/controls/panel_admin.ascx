<%@ Control Language="C#" Inherits="cylaria.Control.panel_admin" %>
<div class="admin_bar">
<asp:HyperLink ID="lnkFunctions" runat="server" Text="Admin functions" /> |
<asp:HyperLink ID="lnkDrag" runat="server" Text="Arrange windows" /> |
<asp:PlaceHolder ID="phNew" runat="server">New window: <asp:TextBox ID="txtTitle" runat="server" /> <asp:DropDownList ID="ddlAction" runat="server" />
in <asp:DropDownList ID="ddlPanel" runat="server" /> <asp:CheckBox ID="chkFrame" runat="server" Text="use frame" />
<asp:Button ID="btnAdd" runat="server" Text="Add" /></asp:PlaceHolder>
<input type="hidden" id="hidDrag" runat="server" /><asp:Button ID="btnSaveLayout" runat="server" Text="Save layout" />
</div>
