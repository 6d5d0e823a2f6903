<%@ Page Language="C#" Inherits="cylaria.Control.vsPhoto" %>
