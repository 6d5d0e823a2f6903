<%@ Control Language="C#" Inherits="Forum.reply_quote" %>
<%@ Register TagPrefix="vs" TagName="vstyping" Src="~/portal/controls/vstyping.ascx" %>
<h2>Quote</h2>
<asp:Label ID="lblMessage" runat="server" CssClass="error" /><vs:vstyping ID="typing" runat="server" />
<div class="editor"><asp:Label ID="lblEditor" runat="server" /> <asp:Label ID="lblSmilies" runat="server" /> <asp:HyperLink ID="lnkInsertImage" runat="server" Text="Insert an image" Visible="false" /></div> <asp:DropDownList ID="ddlStaff" runat="server" Visible="false" /><br>
<asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="10" Columns="70" /><br>
<asp:Button ID="btnSend" runat="server" Text="Post" OnClick="btnSend_Click" />
