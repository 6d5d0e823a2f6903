<%@ Page Language="C#" Inherits="Forum.RSS" %>
