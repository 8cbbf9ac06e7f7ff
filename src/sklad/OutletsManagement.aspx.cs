/*
 * Serves AJAX page methods for the trade point list, each method opening its own NORDEVIKEntities
 * context. Show returns every point ordered by name as its name plus edit and remove button HTML
 * built from stored templates. Create, Edit, Remove and Info add, rename, delete or read one
 * TradePoints row and report the outcome in RespData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;

namespace NORDEVIK.sklad
{
    public class OutletsManagement : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Literal Trp;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Produces one string array per point in input order, shaped [name, edit button, remove
        /// button]. The two button variables are passed by ref to InitTableButtons on each pass; an
        /// array already added keeps the strings it was given, because reassigning a variable does
        /// not change them.
        /// </summary>
        private static List<string[]> FillTable(List<TradePoints> Data)
        {
            List<string[]> Output = new List<string[]>();
            string RemoveTemplate = appClasses.TemplateMng.LoadTemplate("RemoveRoundButton");
            string EditTemplate = appClasses.TemplateMng.LoadTemplate("EditButtonRound");
            string EditButton = ""; string RemoveButton = "";
            foreach (var x in Data)
            {
                appClasses.TemplateMng.InitTableButtons(x.ID, "EditRow", EditTemplate, ref EditButton);
                appClasses.TemplateMng.InitTableButtons(x.ID, "RemoveRow", RemoveTemplate, ref RemoveButton);
                Output.Add(new string[] { x.TradePointName, EditButton, RemoveButton });
            }
            return Output;
        }

        [WebMethod]
        public static List<string[]> Show()
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                return FillTable(db.TradePoints.OrderBy(x => x.TradePointName).ToList());
            }
        }

        [WebMethod]
        public static RespData Create(string Name)
        {
            // A null Name throws NullReferenceException here instead of returning the message.
            if (Name.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Укажите название торговой точки" };
            }
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                
                // The ID is generated here, not by the database.
                db.TradePoints.Add(new TradePoints() { TradePointName = Name, ID = Guid.NewGuid() });
                db.SaveChanges();
                db.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }

        [System.Web.Services.WebMethod]
        public static RespData Edit(Guid ID, string Name)
        {
            if (Name.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Укажите название торговой точки" };
            }
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // First throws when no point has this ID, so an unknown ID ends in an exception
                // instead of a RespData.
                var row = db.TradePoints.Where(x => x.ID == ID).First();
                row.TradePointName = Name;
                db.SaveChanges();
                db.Dispose();
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }

        [System.Web.Services.WebMethod]
        public static RespData Remove(Guid ID)
        {
            using (NORDEVIKEntities db=new NORDEVIKEntities())
            {
                // ExecuteSqlCommand fills {0} from ID as a parameter and returns the number of
                // rows deleted, and 0 means no point had this ID.
                if(db.Database.ExecuteSqlCommand("DELETE FROM [dalridor_nordevik].[dbo].[TradePoints]      WHERE [ID]={0}", ID)==0)
                {
                    db.Dispose();
                    return new RespData() { IsDone=false, Message="Не найдена указанная торговая точка"};
                }
                db.Dispose();
            }
            return new RespData() { IsDone=true, Message=""};
        }

        [System.Web.Services.WebMethod]
        public static string Info(Guid ID)
        {
            using (NORDEVIKEntities db=new NORDEVIKEntities())
            {
                // Like Edit, this throws when the ID is unknown.
                return db.TradePoints.Where(x => x.ID == ID).First().TradePointName;
            }
        }
        
    }

}
