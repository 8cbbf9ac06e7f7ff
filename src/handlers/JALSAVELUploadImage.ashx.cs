/*
 * Accepts an uploaded flavor picture with its pricing fields, stores the image under a generated
 * name, and adds a flavor row that points at it. ProcessRequest checks the form parameters first
 * and the file extension second. It then saves the file, and only after a successful save does it
 * insert the database row, so a request rejected before the save writes nothing. WriteError sends
 * a 400 with a plain text message when a required parameter is wrong.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Drawing;
using System.Drawing.Imaging;

namespace NORDEVIK.handlers
{
    /// <summary>
    /// Сводное описание для JALSAVELUploadImage
    /// </summary>
    public class JALSAVELUploadImage : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            HttpPostedFile file = context.Request.Files[0];

            String FlName = context.Request.Params["FlName"];
            Double Prise = 0;
            // Prise, SortIndex and ShowInPage are required: a missing or unparsable value ends the
            // request with a 400 that names the parameter.
            if (!Double.TryParse(context.Request.Params["Prise"], out Prise))
            {
                WriteError(context, "Не верное значение параментра [Prise]");
                return;
            }

            Int32 SortIndex = -1;
            if (!Int32.TryParse(context.Request.Params["SortIndex"], out SortIndex))
            {
                WriteError(context, "Не верное значение параментра [SortIndex]");
                return;
            }

            bool ShowInPage = false;
            // bool.TryParse accepts only "true" or "false", in any letter case.
            if (!bool.TryParse(context.Request.Params["ShowInPage"], out ShowInPage))
            {
                WriteError(context, "Не верное значение параментра [ShowInPage]");
                return;
            }


            float OldPrise = 0;
            // OldPrise is optional; if it is missing or does not parse, TryParse leaves it at 0
            // and the row stores 0.
            float.TryParse(context.Request.Params["OldPrise"], out OldPrise);

            String Barcode = context.Request.Params["Barcode"];

            String[] FileNameParts = file.FileName.Split('.');

            // The extension is the text after the last dot, lowercased, so "Photo.JPG" gives
            // "jpg"; a name with no dot yields the whole name, which then fails the extension
            // check.
            String Extension = FileNameParts[file.FileName.Split('.').Length - 1].ToLower();

            // The stored name is a new GUID as 32 hex digits plus the extension, so uploads with
            // the same original name do not overwrite each other.
            String FileName = Guid.NewGuid().ToString().Replace("-","") + "." + Extension;

            float parsedSize = 0;
            // Size stays null unless the parameter parses, so the row can tell "no size" apart
            // from 0.
            float? Size = null;
            if (float.TryParse(context.Request.Params["Size"], out parsedSize))
            {
                Size = parsedSize;
            }

            // Проверка расширения
            if (Extension != "jpg" && Extension != "jpeg" && Extension != "png" && Extension != "tiff" && Extension != "ico" && Extension != "wbmp")
            {
                context.Response.Clear();
                context.Response.StatusCode = 400;
                context.Response.Write("Данный файл рисунка не поддерживаетса");
                context.Response.End();
                return;
            }

            // Сохранение файлаа
            try
            {
                // The file goes into an img folder under the directory that MapPath("") resolves
                // for this request; any exception while saving becomes a 503 and no row is
                // written.
                file.SaveAs(HttpContext.Current.Server.MapPath("") + "/img/" + FileName);
            }
            catch
            {
                context.Response.Clear();
                context.Response.StatusCode = 503;
                context.Response.Write("Error on save file");
                context.Response.End();
                return;
            }

            // Сохраняем данные
            using (var Model = new NORDEVIKEntities())
            {
                // OrderCode takes SortIndex and BaCode takes Barcode; FlName and Barcode are
                // stored as sent, including null when the parameter is absent.
                var Flavor = new JALSAVEL_Flavors()
                {
                    Size = Size,
                    FlavorName = FlName,
                    BaCode = Barcode,
                    ID = Guid.NewGuid(),
                    ImageFileName = FileName,
                    OrderCode = SortIndex,
                    Prise = Prise,
                    ShowInPage = ShowInPage,
                    OldPrise = OldPrise,
                };
                Model.JALSAVEL_Flavors.Add(Flavor);
                Model.SaveChanges();
            }

        }


        private void WriteError(HttpContext context, String text)
        {
            context.Response.Clear();
            context.Response.StatusCode = 400;
            context.Response.Write(text);
            context.Response.End();
        }
        
        public bool IsReusable
        {
            get;
            set;
        }
    }
}
