<%@ Control Language="C#" Inherits="downloads.downloads_my" %>
