<%@ Control Language="C#" Inherits="Forum.forum_show" %>
<%@ Register TagPrefix="vs" Namespace="vs.Paging" Assembly="cylaria.Core" %>
<asp:HyperLink ID="lnkAddNew" runat="server" Text="New topic" />
<asp:DropDownList ID="ddlForum" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlForum_SelectedIndexChanged" />
<asp:Xml ID="xmlTransformer" runat="server" />
<div class="pager"><vs:vsPaging ID="pager" runat="server" Visible="false" /></div>
