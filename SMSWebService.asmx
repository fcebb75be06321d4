<%@ WebService Language="C#" Class="SMSWebService" %>
