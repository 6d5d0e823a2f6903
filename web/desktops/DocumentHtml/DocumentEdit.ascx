<%@ Control Language="C#" Inherits="DocumentHtml.DocumentEdit" %>
<%@ Register TagPrefix="ftb" Namespace="FreeTextBoxControls" Assembly="FreeTextBox" %>
<ftb:FreeTextBox ID="ftbContent" runat="server" />
<br>Cache time (seconds): <asp:TextBox ID="txtCacheTime" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
