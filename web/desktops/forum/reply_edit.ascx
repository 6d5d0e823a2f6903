<%@ Control Language="C#" Inherits="Forum.reply_edit" %>
<h2>Edit a post</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" />
<div class="editor"><asp:Label ID="lblEditor" runat="server" /> <asp:Label ID="lblSmilies" runat="server" /> <asp:HyperLink ID="lnkInsertImage" runat="server" Text="Insert an image" Visible="false" /></div>
<asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="10" Columns="70" /><br>
<asp:Button ID="btnReply" runat="server" Text="Save" OnClick="btnReply_Click" /> <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:DropDownList ID="ddlStaff" runat="server" Visible="false" /> <asp:Button ID="btnChangeUser" runat="server" Text="Change author" Visible="false" OnClick="btnChangeUser_Click" />
