<%@ Page Language="C#" Inherits="cylaria.Control.captcha" %>
