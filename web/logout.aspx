<%@ Page Language="C#" Inherits="cylaria.Control.vsLogout" %>
