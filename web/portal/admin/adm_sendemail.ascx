<%@ Control Language="C#" Inherits="cylaria.Admin.adm_sendemail" %>
<h2>Send e-mail</h2>
<table class="form">
<tr><td>To</td><td><asp:TextBox ID="txtTo" runat="server" /></td></tr>
<tr><td>Subject</td><td><asp:TextBox ID="txtSubject" runat="server" /></td></tr>
<tr><td>Message</td><td><asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSend" runat="server" Text="Send" /></td></tr>
</table>
