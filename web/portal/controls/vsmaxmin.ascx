<%@ Control Language="C#" Inherits="cylaria.Control.vsMaxMin" %>
<a id="Body_h" runat="server" title="Minimize">[-]</a><a id="Body_s" runat="server" title="Maximize" style="display:none">[+]</a>
