/*
 * Prepares a form for loading a car and saves what was loaded. On the first, non-postback load it
 * fills the car and driver drop-downs and a table with one quantity input per flavor. The
 * UploadCar page method first checks the driver. If the car has no JALSAVEL_OperatingCars row yet,
 * it creates one with a JALSAVEL_VehicleContent row per known flavor. Otherwise it updates the
 * existing row's driver and time and merges the new quantities into its content rows, matching on
 * flavor and Tara.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace NORDEVIK.sklad
{
    public class mhdupload : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlSelect CarSelector;
        protected System.Web.UI.HtmlControls.HtmlSelect DriverSelector;
        protected System.Web.UI.WebControls.Literal FlavorDataTable;

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks nothing is read from the database.
            if (IsPostBack)
            {
                return;
            }
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var GosNumbers = db.JALSAVEL_CarNumbers.OrderBy(x => x.GosNumber).ToList();
                foreach (var item in GosNumbers)
                {
                    CarSelector.Items.Add(new System.Web.UI.WebControls.ListItem(item.GosNumber + "(" + item.Marka + ")", item.ID.ToString()));
                }

                var MFlavors = db.JALSAVEL_Flavors.OrderBy(x => x.FlavorName).ToList();

                // rowIndex is raised before use, so the first flavor gets 1001 and the second
                // 1002. The quantity input and the link in a row share that data-i, and both carry
                // the flavor ID in data-r.
                Int32 rowIndex = 1000;
                foreach (var item in MFlavors)
                {
                    rowIndex++;
                    // Size is divided by 1000 and any comma in the result's text becomes a dot, so
                    // a result the server culture writes as 1,5 shows as 1.5.
                    FlavorDataTable.Text += "<tr><td>" + HttpUtility.HtmlEncode(item.FlavorName) + "</td><td><input type=\"number\" min=\"0\" class=\"nm\" data-i=\"" + rowIndex + "\" data-r=\"" + item.ID.ToString() + "\"/></td><td><a class=\"snm\" data-i=\"" + rowIndex + "\" data-r=\"" + item.ID.ToString() + "\">" + (item.Size / 1000).ToString().Replace(",", ".") + "</a></td></tr>";
                }



                //Список водителей
                var driversRole = db.aspnet_Roles.Include("aspnet_Users").Where(x => x.RoleName == "jalsavel_driver").ToList();
                // If no role has that name, the driver list stays empty. Otherwise each user of
                // the first matching role is listed by FIO, with the user ID as the value.
                if (driversRole.Count > 0)
                {
                    foreach (var driver in driversRole[0].aspnet_Users)
                    {
                        DriverSelector.Items.Add(new System.Web.UI.WebControls.ListItem() { Text = driver.FIO, Value = driver.UserId.ToString() });
                    }
                }

                db.Dispose();

            }
        }


        [System.Web.Services.WebMethod]
        public static RespData UploadCar(Guid carID, UploadCarData[] MData, Guid IDu)
        {
            // The signed-in user's name, stored only when a new operating car row is created.
            string UserName = HttpContext.Current.User.Identity.Name;
            // An empty array is rejected before any database access.
            if (MData.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Заполните поля" };
            }

            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                //Проверка taktkb автомобиля на машину в дороге
                var OperatingCar = db.JALSAVEL_OperatingCars.Include("JALSAVEL_VehicleContent").Where(x => x.refGosNumber == carID).ToList();
                var Flavors = db.JALSAVEL_Flavors.ToList();
                List<JALSAVEL_Flavors> CurrentFlavor = null;

                var driver = db.aspnet_Users.Where(x => x.UserId == IDu).ToList();

                // The driver is checked before the car, so a call where both are unknown reports
                // the driver.
                if (driver.Count == 0)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найден указнный водитель" };
                }
                if (OperatingCar.Count == 0)
                {
                    //Создание настройки автомобиля
                    var CarData = db.JALSAVEL_CarNumbers.Where(x => x.ID == carID).ToList();
                    if (CarData.Count == 0)
                    {
                        db.Dispose();
                        return new RespData() { IsDone = false, Message = "Не найден указанный автомобиль" };
                    }
                    var NewCarData = new JALSAVEL_OperatingCars();
                    NewCarData.GocNumber = CarData[0].GosNumber;
                    NewCarData.ID = Guid.NewGuid();
                    NewCarData.Marka = CarData[0].Marka;
                    NewCarData.refGosNumber = carID;
                    NewCarData.SendUserName = UserName;
                    // The time is stored as DateTime.Now.Ticks, the count of 100-nanosecond
                    // intervals of the server's local time.
                    NewCarData.ShippingDateTime = DateTime.Now.Ticks;
                    NewCarData.DriverFIO = driver[0].FIO;
                    NewCarData.refUser = IDu;
                    db.JALSAVEL_OperatingCars.Add(NewCarData);
                    // This save writes the car row alone; the content rows reference NewCarData.ID
                    // and are written by the second SaveChanges.
                    db.SaveChanges();

                    //Добавление контента
                    foreach (var i in MData)
                    {
                        // Items whose FlavorID matches no flavor are skipped without error.
                        CurrentFlavor = Flavors.Where(x => x.ID == i.FlavorID).ToList();
                        if (CurrentFlavor.Count != 0)
                        {
                            var VContent = new JALSAVEL_VehicleContent();
                            VContent.Count = i.Count;
                            VContent.FlavorName = CurrentFlavor[0].FlavorName;
                            VContent.ID = Guid.NewGuid();
                            VContent.refFlavor = CurrentFlavor[0].ID;
                            VContent.refOperatingsCars = NewCarData.ID;
                            VContent.Prihod = i.Count;
                            // Tara arrives as int? and is stored as double?, with null kept as
                            // null.
                            VContent.Tara = (i.Tara==null)?(Double?)null:(Double)i.Tara;
                            db.JALSAVEL_VehicleContent.Add(VContent);
                        }
                    }
                    db.SaveChanges();
                }
                else
                {
                    var operatingCarID = OperatingCar[0].ID;
                    String Sql = "UPDATE [dalridor_nordevik].[dbo].[JALSAVEL_OperatingCars] SET [DriverFIO]={0}, [refUser]={1},  [ShippingDateTime]={2}  WHERE [ID]={3};";
                    // Raw SQL changes only driver, user and time, leaving plate, Marka and sender
                    // as they were. A null FIO is written as an empty string.
                    db.Database.ExecuteSqlCommand(Sql, driver[0].FIO ?? "", IDu, DateTime.Now.Ticks, operatingCarID);
                    foreach (var i in MData)
                    {
                        CurrentFlavor = Flavors.Where(x => x.ID == i.FlavorID).ToList();
                        if (CurrentFlavor.Count != 0)
                        {
                            // A content row matches when both flavor and Tara agree, and a null
                            // Tara matches only a null Tara. Example: a row with Prihod 10 and
                            // Count 4 at Tara 5, plus a new item of Count 3 at Tara 5, becomes
                            // Prihod 13 and Count 7. The same item at Tara 6 adds a new row
                            // instead.
                            var UpVC = OperatingCar[0].JALSAVEL_VehicleContent.Where(x => x.refFlavor == i.FlavorID && x.Tara == i.Tara).ToList();
                            if (UpVC.Count > 0)
                            {
                                db.Database.ExecuteSqlCommand("UPDATE [dalridor_nordevik].[dbo].[JALSAVEL_VehicleContent]   SET   [Prihod] = {0} ,  [Count] = {1} WHERE [ID]={2} ", UpVC[0].Prihod + i.Count, UpVC[0].Count + i.Count, UpVC[0].ID);
                            }
                            else
                            {

                                //обновление контена
                                var VContent = new JALSAVEL_VehicleContent();
                                VContent.Count = i.Count;
                                VContent.FlavorName = CurrentFlavor[0].FlavorName;
                                VContent.ID = Guid.NewGuid();
                                VContent.refFlavor = CurrentFlavor[0].ID;
                                VContent.refOperatingsCars = operatingCarID;
                                VContent.Tara = (i.Tara == null) ? (Double?)null : (Double)i.Tara;
                                VContent.Prihod = i.Count;
                                db.JALSAVEL_VehicleContent.Add(VContent);
                            }
                        }
                    }
                    // Saves the rows added in this branch; the SQL updates above were already sent
                    // by ExecuteSqlCommand.
                    db.SaveChanges();
                }
                db.Dispose();
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }
    }

    /// <summary>
    /// One entry of UploadCar's MData. Count is added to both Prihod and Count, and Tara, null or
    /// not, is part of the match against existing content rows.
    /// </summary>
    public class UploadCarData
    {
        public Guid FlavorID { get; set; }
        public Int32 Count { get; set; }
        public int ? Tara { get; set; }
    }
}
