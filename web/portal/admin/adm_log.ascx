<%@ Control Language="C#" Inherits="cylaria.Admin.adm_log" %>
<h2>Visitors and registrations</h2>
<table><tr><td>From<asp:Calendar ID="cldFrom" runat="server" /></td><td>To<asp:Calendar ID="cldTo" runat="server" /></td></tr></table>
<asp:Button ID="btnRun" runat="server" Text="Show" />
<asp:Xml ID="xml" runat="server" />
