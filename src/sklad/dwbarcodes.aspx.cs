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
                List<DWBarCodesData> tdt = dt.DWBarCodesData.OrderBy(x => x.BarcodeValue).ToList();
                foreach (DWBarCodesData lbdt in tdt)
                {
                    DWBarCodesTableContent.Text += "<tr><td>" +
                        HttpUtility.HtmlEncode(lbdt.BarcodeValue) +
                        "</td><td>" +
                        HttpUtility.HtmlEncode(lbdt.DefaulEdIzm) +
                        "</td><td>" +
                        lbdt.DefaultCount +
                        "</td><td><input type=\"text\" class=\"bc\" required=\"required\"  value=\"" + lbdt.Barcode + "\" data-r=\"" + lbdt.ID.ToString() + "\"/></td><td><img class=\"BarImage\" src=\"/sklad/DWCodesImages/" + lbdt.Barcode + ".jpg\" alt=\"\"/></td><td><a style=\"cursor:pointer\" class=\"SaveChg\" data-r=\"" + lbdt.ID + "\">Сохрнить</a>/<a style=\"cursor:pointer\" class=\"DelR\" data-r=\"" + lbdt.ID + "\">Удалить</a></td></tr>";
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
                    if (dt.DWBarCodesData.Where(x => x.Barcode == Barcode).Count() > 0)
                    {
                        dt.Dispose();
                        return new RespData() { IsDone = false, Message = "Указанный товарный код был добавлен ранее" };
                    }
                    try
                    {
                        BarcodeLib.Barcode bc = new BarcodeLib.Barcode();
                        bc.Width = 200;
                        bc.Height =50;
                        bc.IncludeLabel = true;
                        bc.BackColor = System.Drawing.Color.White;
                        bc.ForeColor = System.Drawing.Color.Black;

                        System.Drawing.Image codeimage = bc.Encode(BarcodeLib.TYPE.EAN13, Barcode);
                        codeimage.Save(HttpContext.Current.Server.MapPath(".") + "/DWCodesImages/" + Barcode + ".jpg");
                        codeimage.Dispose();
                    }
                    catch
                    {
                        dt.Dispose();
                        return new RespData() { IsDone = false, Message = "При создании кода произошла ошибка, операция была прервана, данные не сохранены" };
                    }

                    DWBarCodesData ndt = new DWBarCodesData();
                    ndt.Barcode = Barcode;
                    ndt.BarcodeValue = BarcodeValue;
                    ndt.DefaulEdIzm = DefaulEdIzm;
                    ndt.DefaultCount = DefaultCount;
                    ndt.ID = Guid.NewGuid();
                    dt.DWBarCodesData.Add(ndt);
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
            if (Code.Length!=13)
            {
                return new RespData() { IsDone = false, Message = "Укажите верный товарный код" };
            }
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                try
                {
                    if (dt.DWBarCodesData.Where(x => x.Barcode == Code).Count() > 0)
                    {
                        dt.Dispose();
                        return new RespData() { IsDone = false, Message = "Указанный код был добавлен ранее" };
                    }

                    DWBarCodesData ndt= dt.DWBarCodesData.Where(x => x.ID == RowID).First();
                    if (System.IO.File.Exists(HttpContext.Current.Server.MapPath(".") + "\\DWCodesImages\\" + ndt.Barcode + ".jpg"))
                    {
                        System.IO.File.Delete(HttpContext.Current.Server.MapPath(".") + "\\DWCodesImages\\" + ndt.Barcode + ".jpg");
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

                    ndt.Barcode = Code;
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
                    DWBarCodesData ndt = dt.DWBarCodesData.Where(x => x.ID == RowID).First();
                    if (System.IO.File.Exists(HttpContext.Current.Server.MapPath(".") + "\\DWCodesImages\\" + ndt.Barcode + ".jpg"))
                    {
                        System.IO.File.Delete(HttpContext.Current.Server.MapPath(".") + "\\DWCodesImages\\" + ndt.Barcode + ".jpg");
                    }
                    dt.DWBarCodesData.Remove(ndt);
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
