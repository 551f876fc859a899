<%@ Application Inherits="MonitoringApplication.MvcApplication" Language="C#" %>
