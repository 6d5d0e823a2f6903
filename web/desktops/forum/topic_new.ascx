<%@ Control Language="C#" Inherits="Forum.topic_new" %>
<%@ Register TagPrefix="vs" TagName="vstyping" Src="~/portal/controls/vstyping.ascx" %>
<h2>New topic</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" /><vs:vstyping ID="typing" runat="server" />
<table class="form">
<tr><td>Title</td><td><asp:TextBox ID="txtTopicName" runat="server" Columns="60" /></td></tr>
<tr><td></td><td><div class="editor"><asp:Label ID="lblEditor" runat="server" /> <asp:Label ID="lblSmilies" runat="server" /> <asp:HyperLink ID="lnkInsertImage" runat="server" Text="Insert an image" Visible="false" /></div> <asp:DropDownList ID="ddlStaff" runat="server" Visible="false" /></td></tr>
<tr><td>Text</td><td><asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="10" Columns="70" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Post" OnClick="btnSave_Click" /></td></tr>
</table>
