<%@ Control Language="C#" Inherits="ContactUs.contactus_message" %>
<h2>Your message was sent</h2>
<asp:Label ID="lblInfo" runat="server" />
