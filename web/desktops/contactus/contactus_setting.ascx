<%@ Control Language="C#" Inherits="ContactUs.contactus_setting" %>
<h2>Contact form</h2>
Send the messages to: <asp:TextBox ID="txtMailTo" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
