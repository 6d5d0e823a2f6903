<%@ Control Language="C#" Inherits="cylaria.Control.vsdesktop" %>
<%@ Register TagPrefix="vs" TagName="panel_control" Src="~/portal/controls/panel_control.ascx" %>
<div class="header"><vs:panel_control ID="panelControl" runat="server" /></div>
<table class="desktop"><tr>
<td id="LeftPanel" runat="server" class="LeftPanel"></td>
<td id="CenterPanel" runat="server" class="CenterPanel"></td>
<td id="RightPanel" runat="server" class="RightPanel"></td>
</tr></table>
