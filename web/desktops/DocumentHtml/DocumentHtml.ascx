<%@ Control Language="C#" Inherits="DocumentHtml.DocumentHtml" %>
<asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" Visible="false" CssClass="window_edit" />
<asp:Label ID="lblContent" runat="server" />
