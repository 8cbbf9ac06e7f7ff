/*
 * Page for giving users in the "restorant_order_manager" role access to depots. On the first
 * request it fills a user dropdown from that role. It then writes option markup for refrigerator
 * depots and dry warehouses, and a table row for each existing access record. The static web
 * methods work on the same CustomerManagersDepotAccess table: Show re-reads the rows, CreateAcces
 * adds a record, and DeleteAcces removes one by ID. Each option's data-v value matches the
 * SkladType codes that CreateAcces accepts, and each row button's data-r holds the record ID that
 * DeleteAcces takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public class CustomerMngDepAc : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlSelect UserSelector;
        protected System.Web.UI.WebControls.Literal DepotSelectorItems;
        protected System.Web.UI.WebControls.Literal AccesContent;
        protected void Page_Load(object sender, EventArgs e)
        {

            // The lists are built only on the initial request; a postback skips all loading.
            if (this.IsPostBack)
            {
                return;
            }
            // Only members of this role are offered, and CreateAcces checks the same role, so any
            // other name is turned down there.
            string[] users = Roles.GetUsersInRole("restorant_order_manager");
            foreach (string user in users)
            {
                UserSelector.Items.Add(user
                    );
            }

            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                RefregeratorDepots[] DepotsR = db.RefregeratorDepots.OrderBy(x => x.DepotName).ToArray();
                foreach (RefregeratorDepots depot in DepotsR)
                {
                    // data-v="1" marks a refrigerator depot, which is the SkladType value
                    // CreateAcces maps to RefregeratorDepots. The option value is the depot Guid,
                    // so only the name needs HTML encoding.
                    DepotSelectorItems.Text += "<option data-v=\"1\" value=\"" + depot.ID.ToString() + "\">" + HttpUtility.HtmlEncode(depot.DepotName) + " (Холодильник)</option>";
                }

                DryWarehouse[] DepotsDW = db.DryWarehouse.OrderBy(x => x.Name).ToArray();
                foreach (DryWarehouse depot in DepotsDW)
                {
                    // data-v="0" marks a dry warehouse, matching SkladType 0 in CreateAcces.
                    DepotSelectorItems.Text += "<option data-v=\"0\" value=\"" + depot.ID.ToString() + "\">" + HttpUtility.HtmlEncode(depot.Name) + " (Теплый склад)</option>";
                }

                CustomerManagersDepotAccess[] Accesses = db.CustomerManagersDepotAccess.OrderBy(x => x.UserName).ToArray();
                foreach(CustomerManagersDepotAccess access in Accesses)
                {
                    // The button's data-r carries the access record ID. This markup matches the
                    // third cell that Show returns, so rows built on the server and rows rebuilt
                    // from Show look the same.
                    AccesContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(access.UserName) + "</td><td>" + HttpUtility.HtmlEncode(access.DepotName) + "</td><td><button type=\"button\"  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" data-r=\""+access.ID+"\" class=\"btn btn-danger remac\">Отказать в доступе</button></td></tr>";
                }
                db.Dispose();
            }

        }

        /// <summary>
        /// Returns one three-cell array per access record, sorted by user name: encoded user,
        /// encoded depot name and the deny-button markup. With no records the list is empty.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<String[]> Show()
        {
            List<String[]> Result = new List<string[]>();
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                CustomerManagersDepotAccess[] Accesses = db.CustomerManagersDepotAccess.OrderBy(x => x.UserName).ToArray();
                foreach (CustomerManagersDepotAccess access in Accesses)
                {
                    Result.Add(
                        new String[]
                        {
                            HttpUtility.HtmlEncode(access.UserName),
                            HttpUtility.HtmlEncode(access.DepotName),
                            @"<button type=""button""  data-toggle=""modal"" data-target="".bs-example-modal-sm"" data-r=""" + access.ID + @""" class=""btn btn-danger remac"">Отказать в доступе</button>"
                        });
                }
                db.Dispose();
            }
            return Result;
        }

        /// <summary>
        /// Rejects any UserName outside the manager role before touching the database. A SkladType
        /// of 1 looks the depot up in RefregeratorDepots and 0 looks it up in DryWarehouse. First
        /// throws when DepID matches no depot, so that case raises an exception and does not return
        /// a RespData. There is no check for an existing record, so granting the same pair twice
        /// stores two rows.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData CreateAcces(Guid DepID,int SkladType, string UserName)
        {
            if (!Roles.IsUserInRole(UserName, "restorant_order_manager"))
            {
                return new RespData()
                {
                    IsDone = false,
                    Message = "Отказано в доступе"
                };
            }
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                if (SkladType == 1)
                {
                    RefregeratorDepots depot = db.RefregeratorDepots.Where(x => x.ID == DepID).First();
                    CustomerManagersDepotAccess newAccess = new CustomerManagersDepotAccess();
                    newAccess.ID = Guid.NewGuid();
                    newAccess.DepotID = depot.ID;
                    // The depot name is copied into the record with a kind suffix, so the access
                    // table shows it without a join.
                    newAccess.DepotName = depot.DepotName + @"(Холодильник)";
                    newAccess.DepotType = 1;
                    newAccess.UserName = UserName;
                    newAccess.refUserID = Guid.Empty;
                    db.CustomerManagersDepotAccess.Add(newAccess);
                    db.SaveChanges();
                    db.Dispose();
                    return new RespData()
                    {
                        IsDone = true,
                        Message = "ok"
                    };
                }
                else
                {
                    if (SkladType == 0)
                    {
                        DryWarehouse depot = db.DryWarehouse.Where(x => x.ID == DepID).First();
                        CustomerManagersDepotAccess newAccess = new CustomerManagersDepotAccess();
                        newAccess.ID = Guid.NewGuid();
                        newAccess.DepotID = depot.ID;
                        newAccess.DepotName = depot.Name + @" (склад)";
                        newAccess.DepotType = 0;
                        newAccess.UserName = UserName;
                        newAccess.refUserID = Guid.Empty;
                        db.CustomerManagersDepotAccess.Add(newAccess);
                        db.SaveChanges();
                        db.Dispose();
                        return new RespData()
                        {
                            IsDone = true,
                            Message = "ok"
                        };
                    }
                }
                db.Dispose();
            }
            // Reached only when SkladType is neither 0 nor 1.
            return new RespData
            {
                IsDone = false,
                Message = "Не верный тип склада"
            }; 
        }

        [System.Web.Services.WebMethod]
        public static RespData DeleteAcces(Guid RowID)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // ExecuteSqlCommand turns {0} into a SQL parameter, so RowID is not pasted into
                // the text. The table is named with its database and schema.
                var rowsDeleted = db.Database.ExecuteSqlCommand(@"DELETE FROM [skladban_nordevik].[dbo].[CustomerManagersDepotAccess] WHERE [ID]={0}", RowID);
                // Zero affected rows means no record has that ID, and this is reported as a
                // failure. On success the message is empty.
                if (rowsDeleted == 0)
                {
                    db.Dispose();
                    return new RespData
                    {
                        IsDone = false,
                        Message = "Не найдена указанная строка"
                    };
                }
                db.Dispose();
            }
            return new RespData()
            {
                IsDone = true,
                Message = ""
            };
        }
    }
}
