<%@ Control Language="C#" Inherits="cylaria.Control.panel_control" %>
<%@ Register TagPrefix="vs" TagName="panel_login" Src="panel_login.ascx" %>
<%@ Register TagPrefix="vs" TagName="panel_logout" Src="panel_logout.ascx" %>
<vs:panel_login ID="vslogin" runat="server" /><vs:panel_logout ID="vslogout" runat="server" />
