<%@ Page Language="C#" Inherits="cylaria.Control.vsBlankPage" %>
