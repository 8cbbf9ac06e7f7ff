using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace NORDEVIK
{
    /// <summary>
    /// Command queue per device. GetJob reads rows with Status "New", and SetCompleateCommand sets
    /// Status to "compleate".
    /// </summary>
    public class DevJobs
    {
        public Guid ID { get; set; }
        public string MessageData { get; set; }
        public DateTime DateAdd { get; set; }
        public string DeviceID { get; set; }
        public string Status { get; set; }
    }
    public class Devs
    {
        public Guid ID { get; set; }
        public string deviceID { get; set; }
        public Guid? SkladID { get; set; }
        public int? LimitMinutes { get; set; }
        public string SkladType { get; set; }     // 0=depot,1=DryHouse
        public string SkladName { get; set; }
    }
    public class DryWarehouse
    {
        public DryWarehouse()
        {
            // Collections start empty, so navigation properties are never null on new instances.
            this.DryWarehouseCellsDetails = new HashSet<DryWarehouseCellsDetails>();
            this.DryWarehouseCellsInfo = new HashSet<DryWarehouseCellsInfo>();
            this.TradepointsinDrywarehouse = new HashSet<TradepointsinDrywarehouse>();
        }
    
        public System.Guid ID { get; set; }
        public int CellsInWidth { get; set; }
        public int CellsInHeight { get; set; }
        public string Name { get; set; }
        public string DeviceID { get; set; }

        public virtual ICollection<DryWarehouseCellsDetails> DryWarehouseCellsDetails { get; set; }
        public virtual ICollection<DryWarehouseCellsInfo> DryWarehouseCellsInfo { get; set; }
        public virtual ICollection<TradepointsinDrywarehouse> TradepointsinDrywarehouse { get; set; }
    }
    public class DryWarehouseCellsDetails
    {
        public System.Guid ID { get; set; }
        public string Value { get; set; }
        public string EdIzm { get; set; }
        public System.Guid refDryWareHouseCellsInfo { get; set; }
        public System.Guid refDryWareHouse { get; set; }
        public Nullable<double> Count { get; set; }
        public string BarCode { get; set; }
    
        public virtual DryWarehouse DryWarehouse { get; set; }
        public virtual DryWarehouseCellsInfo DryWarehouseCellsInfo { get; set; }
    }
    public class DryWarehouseCellsInfo
    {
        public DryWarehouseCellsInfo()
        {
            this.DryWarehouseCellsDetails = new HashSet<DryWarehouseCellsDetails>();
        }
    
        public System.Guid ID { get; set; }
        public int Row { get; set; }
        public int Cell { get; set; }
        public System.Guid refDryWareHouse { get; set; }
    
        public virtual DryWarehouse DryWarehouse { get; set; }
        public virtual ICollection<DryWarehouseCellsDetails> DryWarehouseCellsDetails { get; set; }
    }
    public class DWBarCodesData
    {

        public Guid ID { get;  set; }
        public string Barcode { get;  set; }
        public string BarcodeValue { get;  set; }
        public Nullable<int> DefaultCount { get;  set; }
        public string DefaulEdIzm { get;  set; }
    }

    public class DevService : IDevService
    {
        public DevService()
        {

        }

        /// <summary>
        /// Returns null, not an empty list, when the device has no New jobs. Jobs stay New until
        /// SetCompleateCommand marks them, so every poll returns the same jobs again, oldest
        /// DateAdd first.
        /// </summary>
        public List<DevData.Job> GetJob(string DevID)
        {
            // 'Job' - это тип данных описанный в интерфейсе DevService в проекте DevData


            List<DevData.Job> Jobs = null; // null тут означает, что его не нужно возвращать.
                               // Именно такая цепочка действий выполняется когда сканер запрашивает очередное задание


            // **** Читаем список заданий из базы ****
            using (NORDEVIKEntities DbContext = new NORDEVIKEntities())
            {
                List<DevJobs> dbJobset = DbContext.DevJobs.Where(x => x.DeviceID == DevID && x.Status == "New").OrderBy(x => x.DateAdd).ToList();
                if(dbJobset.Count>0)
                {
                    Jobs = new List<DevData.Job>();
                    foreach (DevJobs row in dbJobset)
                    {
                        Jobs.Add(new DevData.Job()
                        {
                            CommandText = row.MessageData,
                            RowID = row.ID
                        });
                    }
                }
            }

            return Jobs;
        }
        /// <summary>
        /// Both an unknown device and a null LimitMinutes give 0.
        /// </summary>
        public int GetLimitTime(string DevID)
        {
            int limitTime=0;
            using (NORDEVIKEntities DbContext = new NORDEVIKEntities())
            {
                List<Devs> dev = DbContext.Devs.Where(x => x.deviceID == DevID).ToList();
                // If several Devs rows share the deviceID, the first one returned is used.
                if (dev.Count > 0 && dev[0].LimitMinutes!=null)
                    limitTime = (int)dev[0].LimitMinutes;
            }
            return limitTime;
        }
        /// <summary>
        /// Returns null for an empty DevID, an unknown device, a device without SkladID, or no rows
        /// in delivery. Returns an empty list when SkladType is neither "0" nor "1".
        /// </summary>
        public List<DeliveryData> GetDeliveryRequests(string DevID)
        {
            if (DevID.Length == 0)
                return null;
		List<DeliveryData> ret = new List<DeliveryData>();
		using (NORDEVIKEntities dc = new NORDEVIKEntities())
                    {
			List<Devs> dev = dc.Devs.Where(x => x.deviceID == DevID).ToList();
						
			if (dev.Count == 0){
				dc.Dispose();
				return null;							
			}
			if (dev[0].SkladID == null)
			{
				dc.Dispose();
				return null;
			}
			Guid SkladID = (Guid)dev[0].SkladID;
			if (dev[0].SkladType == "1")   // DryWarehouse
			{
				DryWarehouseCellsInfo cell = null;
				// This branch filters on the request's SkladStatus, while the depot branch below
				// filters on RequestStatus.
				List<DWValuesinRequest> dwVir = dc.DWValuesinRequest.Include("Requests").Where(x => x.refDryWarehouse == SkladID && x.Requests.SkladStatus == "delivery").ToList();
				if (dwVir.Count == 0){
					dc.Dispose();
					return null;
				}

				foreach (DWValuesinRequest v in dwVir)
				{
					cell = dc.DryWarehouseCellsInfo.Where(x => x.ID == v.refCellinfo).First();
					DeliveryData d = new DeliveryData();
						d.Cell = cell.Cell;
					if(v.Count!=null)
					d.Count = (int)v.Count;
					else
					v.Count=0;
					d.Row = cell.Row;
					d.Status = v.Status;
					d.RowID = v.ID;
					ret.Add(d);
				}
			}

			if (dev[0].SkladType == "0")  // RefregeratorDepo
			{
				RefregeratorDepoSectionsInfo cell = null;
				List<DepotValueinRequest> refVir = dc.DepotValueinRequest.Include("Requests").Where(x => x.refDepot == SkladID && x.Requests.RequestStatus == "delivery").ToList();
				if (refVir.Count == 0){
					dc.Dispose();
					return null;
				}

			
				foreach (DepotValueinRequest v in refVir)
				{
				  cell = dc.RefregeratorDepoSectionsInfo.Where(x => x.ID == v.refCellValue).First();
				  DeliveryData d = new DeliveryData();
				  d.Cell = cell.Cell;
				  d.Count = v.Count;
				  d.Row = cell.Row;
				  d.RowID = v.ID;
				  d.Status = v.Status;
				  ret.Add(d);
				}
			}
			dc.Dispose();
			}
            return ret;
        }
        /// <summary>
        /// Unlike GetDeliveryRequests, a known device with nothing in delivery gets an empty list.
        /// Null still means an empty DevID, an unknown device or no SkladID.
        /// </summary>
        public List<DeliveryDataInformation> GetDeliveryInformation(string DevID)
        {
            if (DevID.Length == 0)
                return null;
		List<DeliveryDataInformation> ret = new List<DeliveryDataInformation>();
		using (NORDEVIKEntities dc = new NORDEVIKEntities())
                    {
			List<Devs> dev = dc.Devs.Where(x => x.deviceID == DevID).ToList();
						
			if (dev.Count == 0){
				dc.Dispose();
				return null;							
			}
			if (dev[0].SkladID == null)
			{
				dc.Dispose();
				return null;
			}
			Guid SkladID = (Guid)dev[0].SkladID;

			if (dev[0].SkladType == "1")   // DryWarehouse
			{
				List<DWValuesinRequest> dwVir = dc.DWValuesinRequest.Include("Requests").Where(x => x.Requests.SkladStatus == "delivery" && x.refDryWarehouse == SkladID).ToList();
				if (dwVir.Count == 0){
					dc.Dispose();
					return ret;
				}
				foreach (DWValuesinRequest v in dwVir)
				{
					DeliveryDataInformation dvi = new DeliveryDataInformation();
					dvi.RowID = v.ID;
					dvi.Status = v.Status;
					ret.Add(dvi);
				}	
			}

			if (dev[0].SkladType == "0")   // RefregeratorDepo
			{
				List<DepotValueinRequest> drVls = dc.DepotValueinRequest.Include("Requests").Where(x => x.Requests.RequestStatus == "delivery" && x.refDepot == SkladID).ToList();
				if (drVls.Count == 0){
					dc.Dispose();
					return ret;					
				}

				foreach (DepotValueinRequest v in drVls)
				{
					DeliveryDataInformation dvi = new DeliveryDataInformation();
					dvi.RowID = v.ID;
					dvi.Status = v.Status;
					ret.Add(dvi);
				}
			}
			dc.Dispose();
		}		
            return ret;
        }
        /// <summary>
        /// Keeps adr.txt in the application root with the newest entry first. The whole file is
        /// read and rewritten with the new entry in front.
        /// </summary>
        public void LocalAdress(string DevID, string Adress)
        {
            if (!System.IO.File.Exists(System.Web.HttpRuntime.AppDomainAppPath + "adr.txt"))
            {
                System.IO.File.WriteAllText(System.Web.HttpRuntime.AppDomainAppPath + "adr.txt", DevID + " {"+ Adress +"} {" + DateTime.Now.ToString()+"}");
            }
            else
            {
                string savedStr = System.IO.File.ReadAllText(System.Web.HttpRuntime.AppDomainAppPath + "adr.txt");
                string writeStr = DevID + " {" + Adress + "} {" + DateTime.Now.ToString() + "}" + savedStr;
                System.IO.File.WriteAllText(System.Web.HttpRuntime.AppDomainAppPath + "adr.txt", writeStr);
            }
        }
        /// <summary>
        /// An unknown RowID is ignored without error. Once marked, the job no longer matches
        /// GetJob's "New" filter.
        /// </summary>
        public void SetCompleateCommand(Guid RowID)
        {
            using (NORDEVIKEntities DbContext = new NORDEVIKEntities())
            {
                List<DevJobs> jobs = DbContext.DevJobs.Where(x=>x.ID==RowID).ToList();

                
                if (jobs.Count == 0)
                {
                    DbContext.Dispose();
                    return;
                }

                jobs[0].Status = "compleate";
                DbContext.SaveChanges();
                DbContext.Dispose();

            }
        }
    }
}
