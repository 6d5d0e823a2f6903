<%@ Page Language="C#" Inherits="cylaria.Control.vsLogin" %>
