<%@ Application Inherits="SELDELOR.ZALVELIX.API.WebApiApplication" Language="C#" %>
