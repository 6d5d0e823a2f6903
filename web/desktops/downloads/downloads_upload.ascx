<%@ Control Language="C#" Inherits="downloads.downloads_upload" %>
<h2>Upload a file</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" />
<table class="form">
<tr><td>File</td><td><asp:FileUpload ID="file" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Upload" OnClick="btnSave_Click" /></td></tr>
</table>
