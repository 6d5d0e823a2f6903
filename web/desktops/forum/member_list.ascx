<%@ Control Language="C#" Inherits="Forum.member_list" %>
<%@ Register TagPrefix="vs" Namespace="vs.Paging" Assembly="cylaria.Core" %>
<h2>Members</h2>
<asp:Label ID="lblMemberCount" runat="server" />
<asp:Xml ID="xmlMemberList" runat="server" />
<div class="pager"><vs:vsPaging ID="paging" runat="server" Visible="false" /></div>
