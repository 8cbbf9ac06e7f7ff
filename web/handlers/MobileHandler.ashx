<%@ WebHandler Language="C#" Class="NORDEVIK.handlers.MobileHandler" %>
