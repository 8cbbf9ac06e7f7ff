/*
 * Answers device polls over HTTP: every request must carry devID and M, and M picks one of five
 * operations. Each operation opens its own NORDEVIKEntities context and writes an XML body built
 * by SerializeToXML. A device is found in Devs by deviceID, and its SkladID and SkladType decide
 * whether delivery rows come from DWValuesinRequest (type "1") or DepotValueinRequest (type "0").
 * Jobs follow a poll-and-confirm cycle: GetJob lists the device's "New" DevJobs with their IDs,
 * and SetCompleateCommand takes one ID back as rid and marks that row "compleate", which keeps it
 * out of later GetJob replies.
 */
namespace NORDEVIK.handlers
{
    using System;
    using System.Web;
    using System.Xml.Serialization;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Configuration;
    using DevData;

    /// <summary>
    /// Интерфейс взаимодействия для приема товаров от ТСД
    /// </summary>
    public class DevHandler : IHttpHandler
    {
        /// <summary>
        /// IHttpHandler для обработки входящих запросов
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            // Only presence is checked, so an empty string passes here and is handled by the
            // called method.
            if ((context.Request["devID"] == null) || (context.Request["M"] == null))
            {
                context.Response.StatusCode = (int)System.Net.HttpStatusCode.NotFound;
                // Ending the response here means no operation runs for a request missing either
                // parameter.
                context.Response.End();
                return;
            }
    
            using (NORDEVIKEntities Context = new NORDEVIKEntities())
            {
                // M is matched exactly and case-sensitively; any other value writes nothing, so
                // the device gets an empty reply with the default status.
                switch (context.Request["M"])
                {
                    case "GetJob": 
                        GetJob(context);
                        break;
                    case "GetLimitTime":
                        GetLimitTime(context);
                        break;
                    case "GetDeliveryRequests":
                        GetDeliveryRequests(context);
                        break;
                    case "GetDeliveryInformation":
                        GetDeliveryInformation(context);
                        break;
                    case "SetCompleateCommand":
                        SetCompleateCommand(context);
                        break;
                }
            }
        }

        /// <summary>
        /// Завершить операцию вывода товара из холодильника
        /// </summary>
        /// <param name="context"></param>
        private void SetCompleateCommand(HttpContext context)
        {
            Guid RowID;
            // A missing or non-GUID rid answers 404 with no body, while a valid rid that matches
            // no DevJobs row returns with the default status and no body, the same reply as on
            // success.
            if (context.Request["rid"] == null)
            {
                context.Response.StatusCode = (int)System.Net.HttpStatusCode.NotFound;
                return;
            }
            if (!Guid.TryParse(context.Request["rid"], out RowID))
            {
                context.Response.StatusCode = (int)System.Net.HttpStatusCode.NotFound;
                return;
            }
            using (NORDEVIKEntities Context = new NORDEVIKEntities())
            {
                List<DevJobs> Query = Context.DevJobs.Where(x => x.ID == RowID).ToList();
                if (Query.Count == 0)
                { 
                    Context.Dispose(); 
                    return; 
                }

                // Only the first row returned is updated, and SaveChanges writes the new status
                // before the method ends; nothing is written to the response body.
                Query[0].Status = "compleate";
                Context.SaveChanges();

                Context.Dispose();
            }
        }

        /// <summary>
        /// Выдать информацию о ходе выполнения перемещения в холодильнике
        /// </summary>
        /// <param name="context"></param>
        private void GetDeliveryInformation(HttpContext context)
        {
            String DevID = context.Request["devID"];
            List<DeliveryDataInformation> Data = new List<DeliveryDataInformation>();

            //Выводим на устройство для отображения информаци о ходе выполнения работ.
            using (NORDEVIKEntities Context = new NORDEVIKEntities())
            {
                //Получаем данные о клиенте.
                List<Devs> DevQuery = Context.Devs.Where(x => x.deviceID == DevID).ToList();
                // An unknown device, or one without a SkladID, gets an empty body rather than an
                // XML list, whereas a known device with no delivery rows gets an empty list.
                if (DevQuery.Count == 0) { Context.Dispose(); return; }
                if (!DevQuery[0].SkladID.HasValue) { Context.Dispose(); return; }
                // SkladType picks the source: "1" reads DWValuesinRequest by refDryWarehouse and
                // Requests.SkladStatus, "0" reads DepotValueinRequest by refDepot and
                // Requests.RequestStatus, and any other value falls through to write an empty list
                // at the end.
                Guid SkladID = DevQuery[0].SkladID.Value;

                //Если этот холодильник с ящиками.
                if (DevQuery[0].SkladType == "1")
                {
                    //Получаем список ящиков для актуальных заявок на перемещение.
                    List<DWValuesinRequest> Query = Context.DWValuesinRequest.Include("Requests").Where(x => x.Requests.SkladStatus == "delivery" && x.refDryWarehouse == SkladID).ToList();
               
                    // With no rows the empty list is written at once and the method returns, so
                    // the device still receives a parseable, empty ArrayOfDeliveryDataInformation.
                    if (Query.Count == 0)
                    {
                        Context.Dispose();
                        context.Response.ContentType = "Text/XML";
                        context.Response.Write(SerializeToXML(typeof(List<DeliveryDataInformation>), Data));
                        return;
                    }
                    else
                    {
                        // Only RowID and Status are sent, so the device can follow the progress of
                        // the rows it got from GetDeliveryRequests by matching RowID.
                        foreach (var item in Query)
                        {
                            DeliveryDataInformation NewData = new DeliveryDataInformation();
                            NewData.RowID = item.ID;
                            NewData.Status = item.Status;
                            Data.Add(NewData);
                        }
                    }
                }
                //Если здесь есть стопки.
                if(DevQuery[0].SkladType == "0")
                {
                    //Получаем список стопок для актуальных заявок на перемещение для этого склада.
                    List<DepotValueinRequest> Query = Context.DepotValueinRequest.Include("Requests").Where(x => x.refDepot == SkladID 
                                                && x.Requests.RequestStatus == "delivery"
                                                ).ToList();

                    // This is the same early empty reply as in the box branch; for type "0" the
                    // request filter reads RequestStatus rather than SkladStatus.
                    if (Query.Count == 0)
                    {
                        Context.Dispose();
                        context.Response.ContentType = "Text/XML";
                        context.Response.Write(SerializeToXML(typeof(List<DeliveryDataInformation>), Data));
                        return;
                    }
                    else
                    {
                        foreach (var item in Query)
                        {
                            DeliveryDataInformation NewData = new DeliveryDataInformation();
                            NewData.RowID = item.ID;
                            NewData.Status = item.Status;
                            Data.Add(NewData);
                        }
                    }
                }

                Context.Dispose();
            }

            // This point is reached when rows were found, or when SkladType is neither "0" nor
            // "1", in which case Data is still empty.
            context.Response.ContentType = "Text/XML";
            context.Response.Write(SerializeToXML(typeof(List<DeliveryDataInformation>), Data));
            
        }

        /// <summary>
        /// Выдать информацию о необходимости устройствам выдать заявку на перемещение
        /// </summary>
        /// <param name="context"></param>
        private void GetDeliveryRequests(HttpContext context)
        {
            String DevID = context.Request["devID"];
            List<DeliveryData> Data = new List<DeliveryData>();

            using (NORDEVIKEntities Context = new NORDEVIKEntities())
            {
                //Получаем данные о клиенте.
                List<Devs> DevQuery = Context.Devs.Where(x => x.deviceID == DevID).ToList();
                // Unlike GetDeliveryInformation, this method writes no body on any early exit: an
                // unknown device, a missing SkladID, or no delivery rows for the store.
                if (DevQuery.Count == 0) { Context.Dispose(); return; }
                if (!DevQuery[0].SkladID.HasValue) { Context.Dispose(); return; }
                Guid SkladID = DevQuery[0].SkladID.Value;

                //Если этот холодильник с ящиками.
                if (DevQuery[0].SkladType == "1")
                {
                    //Получаем список ящиков для актуальных заявок на перемещение.
                    List<DWValuesinRequest> Query =
                        Context.DWValuesinRequest.Include("Requests").Where(x => x.refDryWarehouse == SkladID
                        && x.Requests.SkladStatus == "delivery").ToList();

                    if (Query.Count == 0)
                    {
                        Context.Dispose();
                        return;
                    }
                    else
                    {
                        foreach (var item in Query)
                        {
                            // First throws if refCellinfo has no matching DryWarehouseCellsInfo
                            // row, which fails the whole reply, and each item costs one extra
                            // query.
                            DryWarehouseCellsInfo DWInfo = Context.DryWarehouseCellsInfo.First(x => x.ID == item.refCellinfo);
                            DeliveryData NewData = new DeliveryData();
                            NewData.Cell = DWInfo.Cell;
                            // The cast truncates, so a Count of 2.7 is sent as 2; a null Count
                            // leaves NewData.Count at its default, and the 0 is set only on the
                            // loaded entity, which this method never saves.
                            if(item.Count.HasValue)
                                NewData.Count = (int)item.Count.Value;
                            else
                                item.Count = 0;

                            NewData.Row = DWInfo.Row;
                            NewData.Status = item.Status;
                            // RowID is the DWValuesinRequest ID, the same key that
                            // GetDeliveryInformation reports, so progress updates can be paired
                            // with these rows.
                            NewData.RowID = item.ID;
                            
                            Data.Add(NewData);
                        }
                    }
                }

                //Если здесь есть стопки.
                if (DevQuery[0].SkladType == "0")
                {
                    //Получаем список стопок для актуальных заявок на перемещение для этого склада.
                    List<DepotValueinRequest> Query =
                        Context.DepotValueinRequest.Include("Requests").Where(x => x.refDepot == SkladID
                        && x.Requests.RequestStatus == "delivery").ToList();

                    if (Query.Count == 0)
                    {
                        Context.Dispose();
                        return;
                    }
                    else
                    {
                        foreach (var item in Query)
                        {
                            // Depot rows find their section through refCellValue in
                            // RefregeratorDepoSectionsInfo; as above, First throws when no section
                            // matches.
                            RefregeratorDepoSectionsInfo SectionInfo = Context.RefregeratorDepoSectionsInfo.First(x => x.ID == item.refCellValue);
                            DeliveryData NewData = new DeliveryData();
                            NewData.Cell = SectionInfo.Cell;
                            // Count is already an int on depot rows, so it is copied with no
                            // conversion or null handling.
                            NewData.Count = item.Count;

                            NewData.Row = SectionInfo.Row;
                            NewData.RowID = item.ID;
                            NewData.Status = item.Status;

                            Data.Add(NewData);
                        }
                    }

                }
                Context.Dispose();
            }
            // This point is reached when rows were found, or when SkladType is neither value,
            // which yields an empty list.
            context.Response.ContentType = "Text/XML";
            context.Response.Write(SerializeToXML(typeof(List<DeliveryData>), Data));
        }

        /// <summary>
        /// Получить данные о предельном времени заявки для устройства
        /// </summary>
        /// <param name="context"></param>
        private void GetLimitTime(HttpContext context)
        {
            // LimitTime stays 0 for an unknown device or a null LimitMinutes, so the device always
            // receives a number, serialized as a single int element such as <int>15</int>.
            int LimitTime = 0;
            String DevID = context.Request["devID"];

            //Получаем данные для клиента.
            using (NORDEVIKEntities Context = new NORDEVIKEntities())
            {
                List<Devs> DevQuery = Context.Devs.Where(x => x.deviceID == DevID).ToList();
                if (DevQuery.Count > 0)
                {
                    if (DevQuery[0].LimitMinutes != null)
                        LimitTime = (int)DevQuery[0].LimitMinutes;
                }
                Context.Dispose();
            }
            context.Response.ContentType = "Text/XML";
            context.Response.Write(SerializeToXML(typeof(int), LimitTime));
        }


        /// <summary>
        /// Получить следующую работу для устройства
        /// </summary>
        /// <param name="context">Контекст</param>
        private void GetJob(HttpContext context)
        {
            // Jobs stays null when the device has no New jobs, so the reply is a serialized null
            // list rather than an empty one.
            List<DevData.Job> Jobs = null;
            using(NORDEVIKEntities Context = new NORDEVIKEntities())
            { 
                String DevID = context.Request["devID"];
                // DateAdd ascending puts the oldest job first; Status must equal "New", so jobs
                // already marked "compleate" by SetCompleateCommand are not listed again.
                List<DevJobs> Query = Context.DevJobs.Where(x => x.DeviceID == DevID && x.Status == "New").OrderBy(x => x.DateAdd).ToList();
                if (Query.Count > 0)
                { 
                    Jobs = new List<DevData.Job>(); 
                    foreach (var item in Query)
                    {
                        // MessageData is passed unchanged as CommandText; RowID is the DevJobs ID
                        // that SetCompleateCommand expects back as rid.
                        Jobs.Add(new DevData.Job() { CommandText = item.MessageData, RowID = item.ID });
                    }
                }
                Context.Dispose();
            }
            context.Response.ContentType = "Text/XML";
            context.Response.Write(SerializeToXML(typeof(List<DevData.Job>), Jobs));
        }

        /// <summary>
        /// Сериализовать в XML
        /// </summary>
        /// <param name="ObjectType">Тип данных</param>
        /// <param name="Data">Данные</param>
        /// <returns>Сериализованная строка</returns>
        private String SerializeToXML(Type ObjectType, Object Data)
        {
            // A new XmlSerializer is built on each call for the type given, so every caller passes
            // the type of the value it serializes, such as typeof(List<DeliveryData>).
            XmlSerializer ReqSerializer = new XmlSerializer(ObjectType);

            String OutData = "";
            // Because StringWriter reports UTF-16, the XML declaration written by XmlWriter names
            // utf-16 however the response body itself is encoded.
            using (StringWriter Sw = new StringWriter())
            {
                using (System.Xml.XmlWriter XW = System.Xml.XmlWriter.Create(Sw))
                {
                     ReqSerializer.Serialize(XW, Data);
                     OutData = Sw.ToString();
                }
            }
            return OutData;
        }

        /// <summary>
        /// This auto-property starts false, so ASP.NET creates a new handler for each request
        /// unless something sets it to true.
        /// </summary>
        public bool IsReusable { get; set; }
    }
}
