<%@ Control Language="C#" Inherits="cylaria.Admin.adm_migration" %>
<h2>Move rows to another site</h2>
Table <asp:DropDownList ID="ddlTable" runat="server" /> from site <asp:TextBox ID="txtFromSite" runat="server" />
to site <asp:TextBox ID="txtToSite" runat="server" /> <asp:Button ID="btnRun" runat="server" Text="Move" />
