/*
 * Manages a list of vehicles, each with a make and a registration number. Page_Load renders the
 * rows into TSDataRows on the first request, AddNewCar inserts a row with a new ID, and DeleteCar
 * removes a row by ID. Each row's delete link carries the row ID in data-r, the value DeleteCar
 * takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using NORDEVIK.appClasses;

namespace NORDEVIK.sklad
{
    public partial class cars : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Rows are built only on the first request, not on postbacks.
            if (IsPostBack == true) return;


            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                // Sorted by make, so the table lists vehicles grouped by Marka.
                List<JALSAVEL_CarNumbers> Cars = bs.JALSAVEL_CarNumbers.OrderBy(x => x.Marka).ToList() ;

                foreach (JALSAVEL_CarNumbers car in Cars)
                {

                    TSDataRows.Text = TSDataRows.Text + "<tr><td>" + HttpUtility.HtmlEncode(car.Marka) + "</td><td>"+HttpUtility.HtmlEncode(car.GosNumber)+"</td><td><a class=\"DelRow\"  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DelRow\" data-r=\"" + car.ID.ToString() + "\" >Удалить</a></td></tr>";                    
                }
                
            }

        }

        [WebMethod]
        public static RespData AddNewCar(string Marka, string GosNumber)
        {
           // Make and number are stored as given, and success is returned once SaveChanges
           // completes.
           using (NORDEVIKEntities bs = new NORDEVIKEntities())
           {
               JALSAVEL_CarNumbers NewCar = new JALSAVEL_CarNumbers();
               NewCar.GosNumber = GosNumber;
               NewCar.ID = Guid.NewGuid();
               NewCar.Marka = Marka;
               
               bs.JALSAVEL_CarNumbers.Add(NewCar);

               bs.SaveChanges();
           }

           return new RespData() { IsDone = true, Message = "ok" };
        }



        [WebMethod]
        public static RespData DeleteCar(Guid RowID)
        {
            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                // RowID is bound as @p0 and the call returns the count of deleted rows, so zero
                // means no row had that ID.
                int Resp = bs.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[JALSAVEL_CarNumbers]    WHERE [ID]=@p0", RowID);

                if (Resp == 0) return new RespData() { IsDone = false, Message = "Не найдена указанная строка" };
            }

            return new RespData() { IsDone = true, Message = "ok" };
        }
    }
}
