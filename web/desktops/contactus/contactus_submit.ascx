<%@ Control Language="C#" Inherits="ContactUs.contactus_submit" %>
<asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" />
<table class="form">
<tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
<tr><td>Mobile</td><td><asp:TextBox ID="txtMobile" runat="server" /></td></tr>
<tr><td>Phone</td><td><asp:TextBox ID="txtPhone" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
<tr><td>Subject</td><td><asp:TextBox ID="txtSubject" runat="server" /></td></tr>
<tr><td>Message</td><td><asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /></td></tr>
<tr><td><asp:Image ID="img" runat="server" AlternateText="code" /></td><td><asp:TextBox ID="txtCodeConfirm" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="Send" OnClick="btnSubmit_Click" /></td></tr>
</table>
