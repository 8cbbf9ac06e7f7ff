/*
 * Looks up message text by type in the MessagesTypes.xml file at the site root.
 */
using System;
using System.IO;
using System.Xml.Linq;


namespace NORDEVIK
{
    public static class TypesMessages
    {
        public static string GetMessageByType(string TypeMessage)
        {
            // The file is read and parsed again on every call, and the path comes from the current
            // HttpContext, so this only works during a web request.
            XElement Messages = XElement.Parse(File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath("~") + "\\MessagesTypes.xml"));
            foreach (XElement E in Messages.Elements())
            {
                if (E.Attribute("Type").Value == TypeMessage)
                {
                    return E.Value;
                }
            }

            // An empty string means no element's Type attribute matched.
            return "";
        }
    }

}
