/*
 * Drives a flavor editing page. Page_Load reads an HTML switch template from disk and writes one
 * table row per flavor, showing name, barcode, a ShowInPage toggle and a select button that
 * carries the flavor ID. Client script then works through static page methods, each opening its
 * own entity context. These flip a flavor's visibility, fetch one flavor with its composition
 * text, save edited fields, and replace or delete the composition. Most answer with RespData.
 * Fetching instead returns a flavor info object, or null for an unknown ID.
 */
namespace NORDEVIK.jalsavel
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.Services;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.IO;
    using BarcodeLib;
    using System.Drawing;
    using System.Drawing.Imaging;

    public partial class ContentEditor : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Literal TableContent;

        protected void Page_Load(object sender, EventArgs e)
        {
            
            // The template is read from mhdTemplates beside the page on every load, and a missing
            // file throws before any row is built. Its placeholders {IDRow}, {IsCheck} and {Text}
            // are filled in per flavor.
            string SwitchTamplate = File.ReadAllText(Server.MapPath(".") + @"\mhdTemplates\switch.html");
            string _DisplaySwitch = "";
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var _AllFl = db.JALSAVEL_Flavors.OrderBy(x => x.OrderCode).ToList();
                foreach (var _FlItem in _AllFl)
                {
                    // Each flavor starts again from the untouched template, so no substitutions
                    // from the previous row carry over.
                    _DisplaySwitch = SwitchTamplate;
                    _DisplaySwitch = _DisplaySwitch.Replace("{IDRow}", _FlItem.ID.ToString());
                    // {IsCheck} becomes "checked" only when ShowInPage is true, so the switch
                    // shows the flavor's current visibility.
                    if (_FlItem.ShowInPage)
                        _DisplaySwitch = _DisplaySwitch.Replace("{IsCheck}", "checked");
                    else
                        _DisplaySwitch = _DisplaySwitch.Replace("{IsCheck}", "");

                    // {Text} is always replaced with an empty string.
                    _DisplaySwitch = _DisplaySwitch.Replace("{Text}", "");
                    _DisplaySwitch = _DisplaySwitch.Replace("{IDRow}", _FlItem.ID.ToString());
                    TableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(_FlItem.FlavorName) + "</td><td>" + HttpUtility.HtmlEncode(_FlItem.BaCode) + "</td><td>" + _DisplaySwitch + "</td><td>" +
                        "<input value=\"Выбрать\" data-r=\"" + _FlItem.ID.ToString()+ "\" class=\"btn btn-success selb\" type=\"Button\"/></td></tr>";
                }

                db.Dispose();
            }

        }

        /// <summary>
        /// Writes ShowInPage directly with SQL and always returns IsDone true. Message holds the
        /// affected-row count, so "0" means no flavor had that ID.
        /// </summary>
        [WebMethod]
        public static RespData ChageShowInMainPage(Guid RowID,bool Value)
        {
            int _Updated = 0;
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                _Updated = db.Database.ExecuteSqlCommand("UPDATE [dbo].[JALSAVEL_Flavors]   SET [ShowInPage] = {0} WHERE [ID]={1};", Value, RowID);
                db.Dispose();
            }

            return new RespData()
            {
                IsDone = true,
                Message = _Updated.ToString()
            };

        }

        [WebMethod]
        public static JALSAVEL_FlavorInfo GetFlavorInfo(Guid ID)
        {
            JALSAVEL_FlavorInfo FlInfo = new JALSAVEL_FlavorInfo();


            using ( NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // Include loads the composition rows in the same query. An unknown ID returns null
                // rather than a RespData.
                var _FlData = db.JALSAVEL_Flavors.Include("JALSAVEL_Сomposition").Where(x => x.ID == ID).ToList();
                if (_FlData.Count == 0)
                {
                    db.Dispose();
                    return null;
                }

                FlInfo.BarCode = _FlData[0].BaCode;
                FlInfo.Desc = _FlData[0].Description;
                FlInfo.ID = _FlData[0].ID;
                FlInfo.Prise = _FlData[0].Prise;
                FlInfo.Size = _FlData[0].Size;
                FlInfo.Name = _FlData[0].FlavorName;
                FlInfo.OldPrise = _FlData[0].OldPrise;
                // Only the first composition's Value is copied. ComposData keeps its default when
                // the flavor has none.
                if (_FlData[0].JALSAVEL_Сomposition.Count > 0)
                {
                    FlInfo.ComposData = _FlData[0].JALSAVEL_Сomposition.First().Value;
                }
                db.Dispose();
            }

            return FlInfo;
        }

        [WebMethod]
        public static RespData UpdateFlavorInfo(JALSAVEL_FlavorInfo Info)
        {
            // Requests are refused, in order, for a null payload, an empty barcode or a negative
            // price. A price of zero is accepted, and OldPrise is not checked.
            if (Info == null)
                return new RespData() {IsDone = false, Message = "Не верный запрос"};

            if (Info.BarCode.Length == 0)
                return new RespData(){ IsDone = false, Message = "Поле 'бар-код' не может быть пустым" };
            if (Info.Prise < 0)
                return new RespData()
                {
                    IsDone = false,
                    Message = "Поле 'Цена' не может быть меньше 0"
                };


            using ( NORDEVIKEntities db = new NORDEVIKEntities())
            {
                try
                {
                    

                   // First throws for an unknown ID. That exception, like a failed save, reaches
                   // the catch and returns the combined not-found-or-error message.
                   var _Flavor = db.JALSAVEL_Flavors.Where(x=>x.ID == Info.ID).First();
                   _Flavor.BaCode = Info.BarCode;
                   _Flavor.Description = Info.Desc;
                   _Flavor.FlavorName = Info.Name;
                   _Flavor.Size = Info.Size;
                   _Flavor.Prise = Info.Prise;
                   _Flavor.OldPrise = Info.OldPrise;
                   db.SaveChanges();
                   db.Dispose();
                }
                catch
                {
                    return new RespData()
                    {
                        IsDone = false,
                        Message = "Не найдена указанная строка, или при обновлении записей произошла ошибка"
                    };
                }
            }

            return new RespData(){ IsDone = true, Message = "ok" };
        }

        [WebMethod]
        public static RespData DeleteFlavorCompostion(Guid ID)
        {
            int _DeleteRow = 0;
            using ( NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // Deletes by the composition row's own ID, not by flavor. IsDone is true even when
                // nothing matched, with the count in Message.
                _DeleteRow = db.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_Сomposition]   WHERE [ID]={0}", ID);

                db.Dispose();
            }

            return new RespData()
            {
                IsDone = true,
                Message = _DeleteRow.ToString()
            };

        }

        [WebMethod]
        public static RespData CreateFlavorComposition(Guid RefFlavor,string Value)
        {
            Guid _NewID = Guid.NewGuid();
            using ( NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // An unknown flavor ID is refused before anything is deleted.
                if (db.JALSAVEL_Flavors.Where(x => x.ID == RefFlavor).Count() == 0)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найдено указанное наименование" };
                }

                // All compositions of the flavor are removed first, so after this method the
                // flavor has at most one, which is the one GetFlavorInfo reads. The delete runs at
                // once, outside SaveChanges, so if the insert later fails the old text is already
                // gone.
                db.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_Сomposition] WHERE [refFlavor]={0}", RefFlavor);
                // An empty Value therefore just clears the composition and reports "ok".
                if (Value.Length == 0)
                {
                    db.Dispose();
                    return new RespData() { IsDone = true, Message = "ok" };
                }

                JALSAVEL_Сomposition _Comp = new JALSAVEL_Сomposition();
                _Comp.ID = _NewID;
                _Comp.refFlavor = RefFlavor;
                _Comp.Value = Value;
                db.JALSAVEL_Сomposition.Add(_Comp);
                db.SaveChanges();
                db.Dispose();
            }

            // On insert, Message carries the new composition's ID.
            return new RespData()
            {
                IsDone = true,
                Message = _NewID.ToString()
            };

        }

    }
}
