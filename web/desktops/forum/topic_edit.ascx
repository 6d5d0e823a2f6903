<%@ Control Language="C#" Inherits="Forum.topic_edit" %>
<h2>Topic</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" />
<table class="form">
<tr><td>Title</td><td><asp:TextBox ID="txtTopicName" runat="server" Columns="60" /></td></tr>
<tr><td>Board</td><td><asp:DropDownList ID="ddlForum" runat="server" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="chkAlwayTop" runat="server" Text="Always on top" /> <asp:CheckBox ID="chkLocked" runat="server" Text="Locked" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" /></td></tr>
</table>
