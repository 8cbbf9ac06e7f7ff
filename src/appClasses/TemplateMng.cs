/*
 * Reads HTML templates from the site's htmlTemplates folder, fills their {id}, {css} and {ChText}
 * placeholders by plain text replacement, and formats money and dates for display.
 */
using System.Web;
using System.IO;
using System;

namespace NORDEVIK.appClasses
{
    public class TemplateMng
    {
        public static string LoadTemplate(string Name)
        {
            return File.ReadAllText(HttpContext.Current.Server.MapPath("~") + "\\htmlTemplates\\" + Name + ".html");
        }

        public static void InitTableButtons(object ID, string css, string Template, ref string item)
        {
            // The incoming value of item is discarded and replaced by the filled template.
            item = Template;
            item = item.Replace("{id}", ID.ToString());
            item = item.Replace("{css}", css);
        }

        public static string InitCheckbox(string Template, object ID, string css, string text, bool Checked)
        {
            Template = Template.Replace("{css}", css);
            Template = Template.Replace("{id}", ID.ToString());
            Template = Template.Replace("{ChText}", text);

            if (!Checked)
            {
                // Every occurrence of the text checked is deleted, including any inside the css or
                // label just inserted.
                Template = Template.Replace("checked", "");
            }


            return Template;
        }

        public static string FormatMoney(double money, string Cur)
        {
            // With the # before the point, 0.5 gives .50 and 0 gives .00.
            return String.Format("{0:#.00}", money) + " " + Cur;
        }


        public static string FormatDate(DateTime Date)
        {
            return String.Format("{0:d/M/yyyy HH:mm:ss}", Date);
        }
    }
}
