<%@ Control Language="C#" Inherits="Forum.topic_show" %>
<%@ Register TagPrefix="vs" Namespace="vs.Paging" Assembly="cylaria.Core" %>
<%@ Register TagPrefix="vs" TagName="vstyping" Src="~/portal/controls/vstyping.ascx" %>
<asp:DropDownList ID="ddlForum" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlForum_SelectedIndexChanged" />
<div class="pager"><vs:vsPaging ID="pager" runat="server" Visible="false" /></div>
<asp:Xml ID="xmlTransformer" runat="server" />
<table id="tblQuickRely" runat="server" class="quickreply">
<tr><td><asp:Label ID="lblMessage" runat="server" CssClass="error" Visible="false" /><vs:vstyping ID="typing" runat="server" />
<div class="editor"><asp:Label ID="lblEditor" runat="server" /> <asp:Label ID="lblSmilies" runat="server" /> <asp:HyperLink ID="lnkInsertImage" runat="server" Text="Insert an image" Visible="false" /></div>
<asp:DropDownList ID="ddlStaff" runat="server" Visible="false" /><br>
<asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="6" Columns="70" /><br>
<asp:Button ID="btnReply" runat="server" Text="Reply" OnClick="btnReply_Click" /></td></tr>
</table>
<h3>Latest topics</h3><asp:Xml ID="xmlLatest" runat="server" />
<h3>In this board</h3><asp:Xml ID="xmlSameForum" runat="server" />
