/*
 * Builds an HTML stock report from the JALSAVEL_Stat operations and the JALSAVEL_Flavors catalog
 * and puts it into the TableReport literal. Page_Load reads the TableBody.html template that sits
 * beside the page and fills its {adrCount}, {UlRows} and {Content} placeholders. The header gets
 * one cell per distinct address; the body gets, for each distinct flavor size, a bold summary row
 * followed by one row per flavor of that size. Operations and flavors are loaded into memory once,
 * and all totals are computed over those lists.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace NORDEVIK.jalsavelBuh
{
    public partial class _default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (var BaseModel = new NORDEVIKEntities())
            {

                // The template is read from disk on every load, and the page fails if
                // TableBody.html is missing from the page's directory.
                String RawBody = System.IO.File.ReadAllText(Server.MapPath(".") + @"\TableBody.html");

                
                #region Выборка данных

                var Opers = BaseModel.JALSAVEL_Stat.ToList();

                // The address order found here fixes the column order for the header and for every
                // body row, which keeps the two loops aligned.
                var Streets = Opers.Select(x => x.Adress).Distinct().ToList();
                RawBody = RawBody.Replace("{adrCount}",Streets.Count.ToString());

                var AllFlavors = BaseModel.JALSAVEL_Flavors.ToList();

                #endregion

                #region Заголовок таблицы

                // Построчный заголовок
                String HText = "";
                for (int i = 0; i < Streets.Count; i++)
                {
                    // Headers are numbered rather than named: three addresses give ул1., ул2.,
                    // ул3., followed by one empty cell.
                    HText += "<td>ул" + ((i + 1).ToString()) + ".</td>";
                }
                HText += "<td></td>";
                RawBody = RawBody.Replace("{UlRows}",HText);

                HText = null;
                #endregion

                #region Body

                var Sizes = AllFlavors.Select(x => x.Size).Distinct().ToList();
                double? Size = null;

                String BodyTxt = ""; 
                for (int dex_row = 0; dex_row < Sizes.Count(); dex_row++)
                    {

                        // Sizes come from the flavor catalog, so a size that has flavors but no
                        // operations produces no rows at all.
                        Size = Sizes[dex_row];
                        
                        String RowText = "";

                        // Итоги и расчеты

                        if (Opers.Where(x => x.Size == Size).Count() > 0)
                        {
                            // Summary columns are remainder, receipt and requested. Remainder is
                            // the largest Prihod for the size minus the sum of CountInRequest:
                            // Prihod values 50 and 40 with requests 12 and 8 give 50 - 20 = 30.
                            // One requested total per address follows.
                            RowText += "<tr><td><b>" + Size + "</b></td><td><b>" 
                                + (Opers.Where(x => x.Size == Size).Max(x => x.Prihod) - Opers.Where(x => x.Size == Size).Sum(x => x.CountInRequest))
                                .ToString()
                                    + "</b></td><td><b>" + Opers.Where(x => x.Size == Size).Max(x => x.Prihod).ToString()
                                    + "</b></td><td><b>" + Opers.Where(x => x.Size == Size).Sum(x => x.CountInRequest).ToString()
                                    + "</b></td>";

                            // реквесты
                            foreach (var adr in Streets)
                                RowText += "<td>" + Opers.Where(x => x.Adress == adr && x.Size == Size).Sum(x => x.CountInRequest).ToString() + "</td>";

                            RowText += "<td></td></tr>";

                            // Строки операций

                            var Flavors = AllFlavors.Where(x => x.Size == Size).OrderBy(x => x.OrderCode).ToList();

                            foreach(var fl in Flavors)
                            {
                                // Flavor rows, in OrderCode order, sum CountOstatokInCar, Prihod
                                // and CountInRequest over all operations of that flavor.
                                RowText += "<tr><td><b>" + fl.FlavorName + "</b></td><td>" + Opers.Where(x => x.FlavorID == fl.ID).Sum(x => x.CountOstatokInCar)
                                    + "</td><td>" + Opers.Where(x => x.FlavorID == fl.ID).Sum(x => x.Prihod)
                                    + "</td><td>" + Opers.Where(x => x.FlavorID == fl.ID).Sum(x => x.CountInRequest) + "</td>";

                                foreach (var adr in Streets)
                                {
                                    // Per address, only the first matching operation's
                                    // CountInRequest is shown, or 0 when there is none, whereas
                                    // the summary row sums them.
                                    var CountsAtAdress = Opers.Where(x => x.Adress == adr && x.FlavorID == fl.ID).Select(x => x.CountInRequest).ToList();
                                    if (CountsAtAdress.Count() > 0)
                                    {
                                        RowText += "<td>" + (CountsAtAdress.First().ToString()) + "</td>";
                                    }
                                    else
                                    {
                                        RowText += "<td>0</td>";
                                    }
                                }

                                RowText += "<td></td></tr>";
                            }

                        }

                        BodyTxt += RowText;
                    }
                

                #endregion
                

                // The concatenated rows replace {Content}, and the finished HTML is assigned to
                // TableReport.Text.
                TableReport.Text = RawBody.Replace("{Content}",BodyTxt);

            }

        }
    }
}
