/*
 * Binds monitoring devices to warehouses. On the first request, the page fills SkladSelector with
 * dry and refrigerated warehouses that have no device yet, and renders every Devs record into
 * DTContent as table rows. Each row has a delete link that carries the record's ID. Two static web
 * methods are called from client script. CreateNewDevice marks the chosen warehouse row with the
 * lowercased device ID and adds a Devs record. DeleteDevice undoes this: it removes the device's
 * jobs, clears the warehouse link, then deletes the Devs row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Services;
namespace NORDEVIK.AdminPanel
{
    public partial class AddNewDevice : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Lists are built only on the first request, so a postback does not append the same
            // options and rows a second time.
            if (IsPostBack) return;
            using (NORDEVIKEntities DB=new NORDEVIKEntities())
            {
                // Only warehouses whose DeviceID is null are offered, so a warehouse already
                // linked to a device cannot be chosen again.
                List<DryWarehouse> DW = DB.DryWarehouse.Where(x => x.DeviceID == null).OrderBy(x => x.Name).ToList();
                List<RefregeratorDepots> RD=DB.RefregeratorDepots.Where(x => x.DeviceID == null).OrderBy(x => x.DepotName).ToList();
                foreach (DryWarehouse dw in DW)
                {
                    // The option value is "<ID>|1" for dry warehouses, and CreateNewDevice splits
                    // it on '|'. For example, a dry warehouse with ID g gives "g|1", which parses
                    // to SkladGuid g and sType 1.
                    SkladSelector.Items.Add(new ListItem(dw.Name+" (сухой склад)",dw.ID.ToString()+"|1"));
                }
                foreach(RefregeratorDepots rd in RD)
                {
                    // Refrigerated depots get the suffix "|0". CreateNewDevice sends any type
                    // other than 1 to the RefregeratorDepots table.
                    SkladSelector.Items.Add(new ListItem(rd.DepotName+" (холодильный склад)",rd.ID.ToString()+"|0"));
                }
                List<Devs> ldev=DB.Devs.OrderBy(x => x.deviceID).ToList();
                foreach(Devs dev in ldev)
                {
                    // Device ID and warehouse name are HTML-encoded before being placed in the
                    // markup. data-val holds the Devs row ID that the client passes to
                    // DeleteDevice.
                    DTContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(dev.deviceID) + "</td><td>" + HttpUtility.HtmlEncode(dev.SkladName) + "</td><td>" + dev.LimitMinutes + "</td><td><a  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\"  data-val=\"" + dev.ID.ToString() + "\" class=\"DeleteDev\">Удалить</a><td></tr>";
                }
                DB.Dispose();
            }
        }
        [WebMethod]
        public static RespData CreateNewDevice(string DeviceID, string SkladName, string SkladID,int Timeout)
        {
            // An empty value in any of the three text fields returns a failure before the database
            // is opened. A Timeout of 0 is accepted, and only negative values are rejected.
            if (DeviceID.Length == 0 || SkladName.Length == 0 || SkladID.Length == 0) return new RespData() { IsDone = false, Message = "Заполните все поля" };
            if(Timeout<0) return new RespData() { IsDone = false, Message = "Таймаут не может быть меньше 0" };
            // SkladID must have the "<guid>|<type>" form built in Page_Load. Guid.Parse and
            // int.Parse throw on any other input.
            Guid SkladGuid = Guid.Parse(SkladID.Split('|')[0]);
            int sType = int.Parse(SkladID.Split('|')[1]);
            // Lowercasing before both the duplicate check and storage makes device IDs
            // case-insensitive, so "ABC" and "abc" count as one device.
            string devID = DeviceID.ToLower();
            NORDEVIKEntities DB = new NORDEVIKEntities();
            if(DB.Devs.Where(x=>x.deviceID==devID).Count()>0)
            {
                DB.Dispose();
                return new RespData() { IsDone = false, Message = "Указанное устройство было добавлено ранее" };
            }
            // Setting DeviceID on the warehouse row removes that warehouse from the selector the
            // next time Page_Load runs.
            if (sType == 1)
            {
                DB.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DryWarehouse] SET [DeviceID] = {0} WHERE [ID]={1}", devID, SkladGuid);
                // SkladType is stored as the string "1" or "0". DeleteDevice compares it with "1"
                // to decide which warehouse table to clear.
                Devs d = new Devs();
                d.deviceID = devID;
                d.ID = Guid.NewGuid();
                d.LimitMinutes = Timeout;
                d.SkladID = SkladGuid;
                d.SkladName = SkladName;
                d.SkladType = sType.ToString();
                DB.Devs.Add(d);
                DB.SaveChanges();
            }
            else
            {
                DB.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[RefregeratorDepots]  SET [DeviceID] = {0} WHERE [ID]={1}", devID, SkladGuid);
                Devs d = new Devs();
                d.deviceID = devID;
                d.ID = Guid.NewGuid();
                d.LimitMinutes = Timeout;
                d.SkladID = SkladGuid;
                d.SkladName = SkladName;
                d.SkladType = sType.ToString();
                DB.Devs.Add(d);
                DB.SaveChanges();
            }
            DB.Dispose();
            return new RespData() { IsDone = true, Message = "ok" };
        }
        [WebMethod]
        public static RespData DeleteDevice(Guid DevID)
        {
            using(NORDEVIKEntities DB=new NORDEVIKEntities())
            {
                // The lookup is by primary key, so it yields at most one row, and only devs[0] is
                // used afterwards.
                List<Devs> devs=DB.Devs.Where(x => x.ID == DevID).ToList();
                if (devs.Count == 0)
                {
                    DB.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найдено указанное устройство" };
                }
                // The deletes run in a set order because the Devs row supplies deviceID, SkladType
                // and SkladID, and these are read from the list already loaded. Jobs are removed
                // by device string first, then the warehouse link is cleared, and only then is the
                // Devs row itself deleted.
                DB.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DevJobs] WHERE [DeviceID]={0}", devs[0].deviceID);
                if (devs[0].SkladType == "1")
                    DB.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DryWarehouse]   SET [DeviceID] = NULL WHERE [ID]='" + devs[0].SkladID.Value.ToString() + "'");
                else
                    DB.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[RefregeratorDepots]   SET [DeviceID] = NULL WHERE [ID]='" + devs[0].SkladID.Value.ToString() + "'");
                DB.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Devs] WHERE [ID]='" + DevID.ToString() + "'");
                DB.Dispose();
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }
    }
}
