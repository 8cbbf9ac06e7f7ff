<%@ WebHandler Language="C#" Class="NORDEVIK.handlers.DevHandler" %>
