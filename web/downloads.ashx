<%@ WebHandler Language="C#" Class="downloads.Download" %>
