<%@ Control Language="C#" Inherits="cylaria.Admin.user_logout" %>
