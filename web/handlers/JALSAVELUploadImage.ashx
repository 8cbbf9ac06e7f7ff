<%@ WebHandler Language="C#" Class="NORDEVIK.handlers.JALSAVELUploadImage" %>
