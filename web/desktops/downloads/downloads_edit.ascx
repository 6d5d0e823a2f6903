<%@ Control Language="C#" Inherits="downloads.downloads_edit" %>
<h2>Edit a file</h2>
<asp:Label ID="lblFilename" runat="server" />
<table class="form">
<tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnDelete" runat="server" Text="Delete" Visible="false" OnClick="btnDelete_Click" /></td></tr>
</table>
