<%@ Control Language="C#" Inherits="cylaria.Control.Frame" %>
<%@ Register TagPrefix="vs" TagName="vsmaxmin" Src="~/portal/controls/vsmaxmin.ascx" %>
<table class="frame">
<tr><td class="frame_title"><asp:Label ID="lblTitle" runat="server" /> <vs:vsmaxmin ID="maxmin" runat="server" /></td></tr>
<tr><td id="Body" runat="server"></td></tr>
</table>
