<%@ Control Language="C#" Inherits="Forum.forum_search" %>
<%@ Register TagPrefix="vs" Namespace="vs.Paging" Assembly="cylaria.Core" %>
<div class="searchbox"><asp:TextBox ID="txtWhat" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></div>
<asp:Xml ID="xml" runat="server" />
<div class="pager"><vs:vsPaging ID="pager" runat="server" Visible="false" /></div>
