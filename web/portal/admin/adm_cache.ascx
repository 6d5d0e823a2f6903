<%@ Control Language="C#" Inherits="cylaria.Admin.adm_cache" %>
<h2>Cache</h2>
<asp:ListBox ID="lstKey" runat="server" SelectionMode="Multiple" Rows="15" /><br>
<asp:Button ID="btnRemoveCache" runat="server" Text="Remove selected" /> <asp:Button ID="btnClearCache" runat="server" Text="Clear all" />
