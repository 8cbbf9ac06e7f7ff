/*
 * Builds an admin page that lists bonus rules and lets client script add or delete them. Page_Load
 * loads the flavors once in OrderCode order. That list fills both drop-downs and also supplies the
 * names shown in the table, while each stored bonus becomes one HTML row in BonusDataRows.
 * GetBonusAction and GetBonusType turn a row's stored target flavor ID and type code into display
 * text. The static WebMethods AddNewBonus and DeleteBonus each open their own entity context and
 * report back through RespData, with IsDone for the outcome and Message for text or the new ID.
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
    using System.Collections.Generic;
    
    public partial class bonus : System.Web.UI.Page
    {
        /// <summary>
        /// Offers every flavor, whatever its ShowInPage flag. Option values are flavor IDs as
        /// strings.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlSelect GiftName;
        /// <summary>
        /// The first option carries Guid.Empty as its value. The remaining options are flavor IDs.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlSelect FlSelector;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Literal BonusDataRows;

        protected void Page_Load(object sender, EventArgs e)
        {
                    
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // This single in-memory list serves both drop-downs and every GetBonusAction
                // lookup below, so rendering the table issues no extra flavor queries.
                var _FlavorsList = db.JALSAVEL_Flavors.OrderBy(x => x.OrderCode).ToList();
                // Guid.Empty is the all-flavors choice. GetBonusAction maps a stored Guid.Empty
                // back to this same label.
                FlSelector.Items.Add(new ListItem("Бонус действует на все вкусы", Guid.Empty.ToString()));
                // Only flavors with ShowInPage set are offered as a bonus target, although
                // GiftName below lists them all.
                foreach (var _flavor in _FlavorsList.Where(x=>x.ShowInPage == true))
                {
                    FlSelector.Items.Add(new ListItem(_flavor.FlavorName, _flavor.ID.ToString()));
                }

                foreach (var _flavor in _FlavorsList)
                {
                    GiftName.Items.Add( new ListItem(){ Text = _flavor.FlavorName, Value = _flavor.ID.ToString()} );
                }

                // Bonus rows are rendered with no ordering applied, on every load including
                // postbacks.
                var _BonusList = db.JALSAVEL_Bonus.ToList();
                foreach (var _brow in _BonusList)
                {
                    // Name, target and text are HTML-encoded, while the date, type label, count
                    // and ID go in as they are. The link's data-r holds the row ID that the client
                    // passes to DeleteBonus.
                    BonusDataRows.Text += "<tr><td>" + HttpUtility.HtmlEncode(_brow.GiftName)  + "</td><td>" + _brow.EndBonusDateTime + "</td><td>" + HttpUtility.HtmlEncode(GetBonusAction(_FlavorsList,_brow.refJALSAVELFlavor)) + "</td><td>" + GetBonusType(_brow.BonusType) + "</td><td>" + _brow.Count.ToString() + "</td><td>" + HttpUtility.HtmlEncode(_brow.BonusText) + "</td><td><a class=\"DelRow\"  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DelRow\" data-r=\"" + _brow.ID.ToString() + "\" >Удалить</a></td></tr>";
                }
                db.Dispose();
            }
        }

        /// <summary>
        /// Resolves a stored target ID to a label. Guid.Empty gives the all-flavors text; any other
        /// ID takes the name of the first match in DataFl, and First throws if no flavor has that
        /// ID.
        /// </summary>
        private string GetBonusAction(List<JALSAVEL_Flavors> DataFl, Guid BonusAction)
        {
            if (BonusAction == Guid.Empty)
                return "Бонус действует на все вкусы";

            return DataFl.Where(x => x.ID == BonusAction).First().FlavorName;
        }

        /// <summary>
        /// Codes 0 and 1 map to their two fixed descriptions. Any other code yields an empty
        /// string, so that table cell stays blank.
        /// </summary>
        private string GetBonusType(short Btype)
        {
            switch (Btype)
            {
                case 0:
                    {
                        return "Бонус действует от определенного количества заказа";
                    }
                case 1:
                    {
                        return "Бонус действует на указанное количество заказа";
                    }
                default:
                    {
                        return "";
                    }
                    
            }
        }

        /// <summary>
        /// Checks run in order (end date, signed-in user, gift flavor), and the first that fails
        /// returns IsDone false with its message. On success, Message carries the new bonus ID.
        /// </summary>
        [WebMethod]
        public static RespData AddNewBonus(Guid GiftID,Guid BonusAction,short BonusType,DateTime? EndDate,int Count,string BonusText)
        {
            // A missing end date becomes DateTime.MaxValue, so an open-ended bonus always passes
            // the past-date check below.
            if (EndDate == null)
                EndDate = DateTime.MaxValue;

            // Compared against server local time. For example, an EndDate of yesterday is refused
            // before any database work.
            if (EndDate < DateTime.Now)
                return new RespData()
                {
                    IsDone = false,
                    Message = "Дата завершения не может быть меньше текущей даты"
                };


            try
            {
                // Created before the insert so the same value can be sent back in Message once
                // SaveChanges succeeds.
                Guid _NewId = Guid.NewGuid();

                    using (NORDEVIKEntities db = new NORDEVIKEntities())
                    {
                        string _userName = HttpContext.Current.User.Identity.Name;

                        // The caller's name must exist in aspnet_Users, otherwise access is
                        // refused. The first match supplies the city stored on the bonus.
                        var Users = db.aspnet_Users.Where(x => x.UserName == _userName).ToList();
                        if (Users.Count == 0)
                        {
                            db.Dispose();
                            return new RespData() { IsDone = false, Message = "Отказано в доступе" };
                        }

                        // GiftID must name an existing flavor. Its current name is copied into
                        // GiftName, so renaming the flavor later leaves existing bonus rows
                        // unchanged.
                        var _Fl =  db.JALSAVEL_Flavors.Where(x => x.ID == GiftID).ToList();

                        if (_Fl.Count == 0)
                            return new RespData()
                            {
                                IsDone = false,
                                Message = "Ненадйно указанное наименование"
                            };


                        string city = Users[0].Citi;
                        JALSAVEL_Bonus _B = new JALSAVEL_Bonus();
                        _B.BonusText = BonusText;
                        _B.BonusType = BonusType;
                        _B.Count = Count;
                        _B.GiftName = _Fl[0].FlavorName;
                        _B.ID = _NewId;
                        // Stored without a lookup. Guid.Empty here means the bonus applies to all
                        // flavors.
                        _B.refJALSAVELFlavor = BonusAction;
                        _B.EndBonusDateTime = EndDate;
                        _B.Citi = city;
                        _B.GiftID = GiftID;
                        db.JALSAVEL_Bonus.Add(_B);
                        db.SaveChanges();
                        db.Dispose();

                    }
                

                return new RespData(){ IsDone = true, Message = _NewId.ToString() };
            }
            catch
            {
            // Any exception from the lookups or the save collapses into this one generic failure
            // message.
            return new RespData(){ IsDone = false, Message = "Ошибка при добавлении данных" };
            }

        }

        [WebMethod]
        public static RespData DeleteBonus(Guid RowID)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {


                // The affected-row count shows whether a bonus had that ID. Zero yields IsDone
                // false and a not-found message.
                var _Del = db.Database.ExecuteSqlCommand("DELETE FROM [dalridor_nordevik].[dbo].[JALSAVEL_Bonus]   WHERE [ID]={0}", RowID);
                if (_Del == 0)
                {
                    db.Dispose();
                    return new RespData()
                    {
                        IsDone = false,
                        Message = "Не найден указанный бонус"
                    };
                }
                db.Dispose();
            }

            return new RespData(){ IsDone = true, Message = "ok" };

        }

    }
}
