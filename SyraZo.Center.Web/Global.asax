<%@ Application Language="C#" Inherits="SyraZo.Center.Web.MvcApplication" %>
