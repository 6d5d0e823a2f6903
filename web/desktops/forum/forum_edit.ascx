<%@ Control Language="C#" Inherits="Forum.forum_edit" %>
<h2>Board</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" />
<table class="form">
<tr><td>Id</td><td><asp:Label ID="lblForumID" runat="server" /></td></tr>
<tr><td>Category</td><td><asp:DropDownList ID="ddlCat" runat="server" /></td></tr>
<tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
<tr><td>Order</td><td><asp:TextBox ID="txtOrderIndex" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" /> <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td></tr>
</table>
