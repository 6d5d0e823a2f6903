<%@ Page Language="C#" Inherits="Forum.Sitemap" %>
