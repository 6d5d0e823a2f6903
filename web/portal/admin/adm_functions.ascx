<%@ Control Language="C#" Inherits="cylaria.Admin.adm_functions" %>
<h2>Administration</h2>
<ul>
<li><asp:HyperLink ID="lnkUser" runat="server" Text="Users" /></li>
<li><asp:HyperLink ID="lnkDesktop" runat="server" Text="Desktops" /></li>
<li><asp:HyperLink ID="lnkSite" runat="server" Text="Sites" /></li>
<li><asp:HyperLink ID="lnkModule" runat="server" Text="Modules" /></li>
<li><asp:HyperLink ID="lnkSQL" runat="server" Text="SQL" /></li>
<li><asp:HyperLink ID="lnkData" runat="server" Text="Data" Visible="false" /></li>
<li><asp:HyperLink ID="lnkEmail" runat="server" Text="Send e-mail" /></li>
<li><asp:HyperLink ID="lnkMigration" runat="server" Text="Migration" /></li>
<li><asp:HyperLink ID="lnkCache" runat="server" Text="Cache" /></li>
<li><asp:HyperLink ID="lnkLog" runat="server" Text="Visitors log" /></li>
</ul>
Your address: <asp:Label ID="lblIP" runat="server" />
<asp:Button ID="btnClearCache" runat="server" Text="Clear cache" />
