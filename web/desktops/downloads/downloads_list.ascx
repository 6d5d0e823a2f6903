<%@ Control Language="C#" Inherits="downloads.downloads_list" %>
<%@ Register TagPrefix="vs" Namespace="vs.Paging" Assembly="cylaria.Core" %>
<asp:HyperLink ID="lnkUpload" runat="server" Text="Upload a file" />
<asp:Xml ID="xml" runat="server" />
<div class="pager"><vs:vsPaging ID="pager" runat="server" Visible="false" /></div>
