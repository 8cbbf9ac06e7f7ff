/*
 * Manages product barcodes for the warehouse. The page load lists every barcode record with its
 * value, unit and default count, an editable code field and the generated barcode picture. Three
 * static web methods add, change or delete a record. Each code is rendered as an EAN-13 JPEG under
 * DWCodesImages, named after the code itself, and that name is how the table's img tags find it.
 * Adding and changing write the image first and touch the database only if that succeeds; deleting
 * removes the image and then the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public partial class dwbarcodes : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                // Rows are sorted by their display value. The input and both links carry the row
                // ID in data-r for client script.
                List<DWBarCodesData> barcodes = dt.DWBarCodesData.OrderBy(x => x.BarcodeValue).ToList();
                foreach (DWBarCodesData row in barcodes)
                {
                    DWBarCodesTableContent.Text += "<tr><td>" +
                        HttpUtility.HtmlEncode(row.BarcodeValue) +
                        "</td><td>" +
                        HttpUtility.HtmlEncode(row.DefaulEdIzm) +
                        "</td><td>" +
                        row.DefaultCount +
                        "</td><td><input type=\"text\" class=\"bc\" required=\"required\"  value=\"" + row.Barcode + "\" data-r=\"" + row.ID.ToString() + "\"/></td><td><img class=\"BarImage\" src=\"/sklad/DWCodesImages/" + row.Barcode + ".jpg\" alt=\"\"/></td><td><a style=\"cursor:pointer\" class=\"SaveChg\" data-r=\"" + row.ID + "\">Сохрнить</a>/<a style=\"cursor:pointer\" class=\"DelR\" data-r=\"" + row.ID + "\">Удалить</a></td></tr>";
                }
                dt.Dispose();
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData AddNewBarcode(string Barcode,string BarcodeValue,int? DefaultCount,string DefaulEdIzm)
        {
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                try
                {
                    // A code may appear in only one record, so a duplicate is refused before any
                    // image is drawn.
                    if (dt.DWBarCodesData.Where(x => x.Barcode == Barcode).Count() > 0)
                    {
                        dt.Dispose();
                        return new RespData() { IsDone = false, Message = "Указанный товарный код был добавлен ранее" };
                    }
                    try
                    {
                        // These settings match those in UpdateCode, so every picture is 200 by 50
                        // with its label included.
                        BarcodeLib.Barcode bc = new BarcodeLib.Barcode();
                        bc.Width = 200;
                        bc.Height =50;
                        bc.IncludeLabel = true;
                        bc.BackColor = System.Drawing.Color.White;
                        bc.ForeColor = System.Drawing.Color.Black;

                        // Encode throws on a code that is not valid EAN-13. The catch below turns
                        // that into a failure reply, so no database row is written for a code that
                        // cannot be drawn.
                        System.Drawing.Image codeimage = bc.Encode(BarcodeLib.TYPE.EAN13, Barcode);
                        // MapPath(".") resolves to the folder of the current request. The file
                        // therefore lands in its DWCodesImages subfolder, under the name the
                        // page's img src expects.
                        codeimage.Save(HttpContext.Current.Server.MapPath(".") + "/DWCodesImages/" + Barcode + ".jpg");
                        codeimage.Dispose();
                    }
                    catch
                    {
                        dt.Dispose();
                        return new RespData() { IsDone = false, Message = "При создании кода произошла ошибка, операция была прервана, данные не сохранены" };
                    }

                    DWBarCodesData barcodeRow = new DWBarCodesData();
                    barcodeRow.Barcode = Barcode;
                    barcodeRow.BarcodeValue = BarcodeValue;
                    barcodeRow.DefaulEdIzm = DefaulEdIzm;
                    barcodeRow.DefaultCount = DefaultCount;
                    barcodeRow.ID = Guid.NewGuid();
                    dt.DWBarCodesData.Add(barcodeRow);
                    dt.SaveChanges();
                    dt.Dispose();
                }
                finally 
                {
                    if (dt != null)
                        dt.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData UpdateCode(string Code,Guid RowID)
        {
            // Only the length is checked here; whether the digits form a valid EAN-13 is left to
            // the encoder below.
            if (Code.Length!=13)
            {
                return new RespData() { IsDone = false, Message = "Укажите верный товарный код" };
            }
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                try
                {
                    // The duplicate check covers every row, including this one, so submitting the
                    // row's current code is also refused.
                    if (dt.DWBarCodesData.Where(x => x.Barcode == Code).Count() > 0)
                    {
                        dt.Dispose();
                        return new RespData() { IsDone = false, Message = "Указанный код был добавлен ранее" };
                    }

                    // First throws if no row has this ID. The old picture is found by the row's
                    // current code and removed before the new one is written under the new code.
                    DWBarCodesData barcodeRow= dt.DWBarCodesData.Where(x => x.ID == RowID).First();
                    if (System.IO.File.Exists(HttpContext.Current.Server.MapPath(".") + "\\DWCodesImages\\" + barcodeRow.Barcode + ".jpg"))
                    {
                        System.IO.File.Delete(HttpContext.Current.Server.MapPath(".") + "\\DWCodesImages\\" + barcodeRow.Barcode + ".jpg");
                    }
                    try
                    {
                        BarcodeLib.Barcode bc = new BarcodeLib.Barcode();
                        bc.Width = 200;
                        bc.Height = 50;
                        bc.IncludeLabel = true;
                        bc.BackColor = System.Drawing.Color.White;
                        bc.ForeColor = System.Drawing.Color.Black;
                        System.Drawing.Image codeimage = bc.Encode(BarcodeLib.TYPE.EAN13, Code);
                        codeimage.Save(HttpContext.Current.Server.MapPath(".") + "/DWCodesImages/" + Code + ".jpg");
                        codeimage.Dispose();
                    }
                    catch
                    {
                        dt.Dispose();
                        return new RespData() { IsDone = false, Message = "При создании кода произошла ошибка, операция была прервана, данные не сохранены" };
                    }

                    // The record takes the new code only after its picture exists, which keeps the
                    // file name and the stored code matched.
                    barcodeRow.Barcode = Code;
                    dt.SaveChanges();
                    dt.Dispose();
                }
                finally
                {
                    if (dt != null)
                        dt.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData DeleteBarcode(Guid RowID)
        {
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                try
                {
                    // First throws if the ID is unknown. Otherwise the image file, when present,
                    // is deleted before the row.
                    DWBarCodesData barcodeRow = dt.DWBarCodesData.Where(x => x.ID == RowID).First();
                    if (System.IO.File.Exists(HttpContext.Current.Server.MapPath(".") + "\\DWCodesImages\\" + barcodeRow.Barcode + ".jpg"))
                    {
                        System.IO.File.Delete(HttpContext.Current.Server.MapPath(".") + "\\DWCodesImages\\" + barcodeRow.Barcode + ".jpg");
                    }
                    dt.DWBarCodesData.Remove(barcodeRow);
                    dt.SaveChanges();
                    dt.Dispose();
                }
                finally
                {
                    if (dt != null)
                        dt.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }
        }
    }
}
