<%@ Control Language="C#" Inherits="cylaria.Admin.adm_sql" %>
<h2>SQL</h2>
<asp:TextBox ID="txtAuthenticate" runat="server" Visible="false" />
<asp:TextBox ID="txtQuery" runat="server" TextMode="MultiLine" Rows="6" Columns="80" /><br>
<asp:Button ID="btnRun" runat="server" Text="Run" /> <asp:Button ID="btnTree" runat="server" Text="Tables" />
<asp:DropDownList ID="ddlTablename" runat="server" /> <asp:Button ID="btnTable" runat="server" Text="Columns" />
<p>Rows: <asp:Label ID="lblMessage" runat="server" /></p>
<asp:DataGrid ID="dgResult" runat="server" CssClass="grid" />
