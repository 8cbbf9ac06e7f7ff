/*
 * Edits a single, global first-order bonus setting made of a target flavor, a count and an enabled
 * flag. Page_Load ensures a settings row exists and fills the form from it. That means
 * preselecting the flavor, setting the count and writing the enable checkbox, with the inputs
 * disabled when the bonus is off. CreateBonus replaces the whole table with one new row built from
 * the submitted values.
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
    
    public partial class FirstRequestBonus : System.Web.UI.Page
    {
		protected System.Web.UI.WebControls.Literal IScheck;
		protected System.Web.UI.HtmlControls.HtmlSelect FlavorSelector;
		protected System.Web.UI.HtmlControls.HtmlInputText BonusCount;

        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var _Bonus = db.JALSAVEL_FirstRequestBonus.ToList();
                // An empty table gets a disabled default row, with flavor Guid.Empty and count 0,
                // so the code below can always read _Bonus[0]. If several rows exist, only the
                // first returned is shown.
                if (_Bonus.Count == 0)
                {
                    JALSAVEL_FirstRequestBonus _NewBonus = new JALSAVEL_FirstRequestBonus();
                    _NewBonus.ID = Guid.NewGuid();
                    _NewBonus.IsEnabled = false;
                    _NewBonus.refFlavor = Guid.Empty;
                    _NewBonus.Count = 0;
                    db.JALSAVEL_FirstRequestBonus.Add(_NewBonus);
                    db.SaveChanges();
                    _Bonus.Add(_NewBonus);
                }


                var _Fl = db.JALSAVEL_Flavors.OrderBy(x => x.OrderCode).ToList();
                foreach (var _flavor in _Fl)
                {
                    // Guid.Empty matches no flavor, so a fresh default row leaves no option marked
                    // selected.
                    if (_Bonus[0].refFlavor == _flavor.ID)
                    {
                        FlavorSelector.Items.Add(new ListItem()
                        {
                            Text = _flavor.FlavorName,
                            Value = _flavor.ID.ToString(),
                            Selected = true
                        });
                    }
                    else
                    {
                        FlavorSelector.Items.Add(new ListItem()
                        {
                            Text = _flavor.FlavorName,
                            Value = _flavor.ID.ToString()
                        });
                    }

                }


                string ChSTR = "checked";
                // When the bonus is off, the checkbox is emitted without "checked" and both inputs
                // start disabled, matching the stored state.
                if (!_Bonus[0].IsEnabled)
                {
                    ChSTR = "";
                    FlavorSelector.Attributes.Add("disabled", "disabled");
                    BonusCount.Attributes.Add("disabled", "disabled");
                }

                // The checkbox is raw markup with id Ch, and "checked" is present only when
                // IsEnabled is true.
                IScheck.Text = "<input id=\"Ch\" " + ChSTR + " class=\"flat\" name=\"hobbies[]\"  type=\"checkbox\" />";
                BonusCount.Value = _Bonus[0].Count.ToString();
                db.Dispose();
            }
            
            
        }

        [WebMethod]
        public static RespData CreateBonus(Guid RefFlavor,bool IsEnabled,int Count)
        {
            using ( NORDEVIKEntities db =  new NORDEVIKEntities())
            {
                // All rows are deleted before the insert, which keeps the table at one row. The
                // delete runs at once, so a failed SaveChanges leaves the table empty, and
                // Page_Load then recreates the disabled default row.
                db.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_FirstRequestBonus]");
                JALSAVEL_FirstRequestBonus _JALSAVELBonus = new JALSAVEL_FirstRequestBonus();
                _JALSAVELBonus.Count = Count;
                _JALSAVELBonus.ID = Guid.NewGuid();
                _JALSAVELBonus.refFlavor = RefFlavor;
                _JALSAVELBonus.IsEnabled = IsEnabled;
                db.JALSAVEL_FirstRequestBonus.Add(_JALSAVELBonus);
                db.SaveChanges();
                db.Dispose();
            }
            // Success is reported whenever SaveChanges does not throw. RefFlavor and Count are
            // saved as given.
            return new RespData()
            {
                IsDone = true,
                Message = "ok"
            };
        }
    }
}
