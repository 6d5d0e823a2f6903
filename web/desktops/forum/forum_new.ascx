<%@ Control Language="C#" Inherits="Forum.forum_new" %>
<h2>New board</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" />
<table class="form">
<tr><td>Category</td><td><asp:Label ID="lblCatID" runat="server" /></td></tr>
<tr><td>Id</td><td><asp:TextBox ID="txtForumID" runat="server" /></td></tr>
<tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
<tr><td>Order</td><td><asp:TextBox ID="txtOrderIndex" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td></tr>
</table>
