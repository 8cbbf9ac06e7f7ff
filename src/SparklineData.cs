/*
 * Plain data shapes passed between server code and its callers: RespData-based response wrappers,
 * a socket message envelope, and small rows for flavors, cells, warehouse contents, deliveries and
 * requests. None has behavior beyond properties, and two are marked Serializable.
 */
namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    

    /// <summary>
    /// Three int arrays labelled all time, year and month; nothing here fixes their lengths or
    /// keeps them in step.
    /// </summary>
    public class SparklineData
    {
        public int[] SparklineAll { get; set; }
        public int[] SparklineInYear { get; set; }
        public int[] SparklineInMonth { get; set; }
    }

    /// <summary>
    /// Base result shape: IsDone reports success and Message is typed object, so it can carry a
    /// string or any other payload.
    /// </summary>
    public class RespData
    {
        public bool IsDone { get; set; }
        public object Message { get; set; }
    }

    /// <summary>
    /// Adds an int series to the RespData success flag and message.
    /// </summary>
    public class FlavorGrapfData : RespData
    {
        public int[] Data { get; set; }
    }

     

    public class RespSubcatalogData
    {
        public string SubCatalogName { get; set; }
        public string edIzm { get; set; }
        /// <summary>
        /// minCount is nullable, so a subcatalog may have no minimum, while Prise always holds a
        /// double.
        /// </summary>
        public double? minCount { get; set; }
        public double Prise { get; set; }
        public string Description { get; set; }
        public string SubCatalogImageName { get; set; }
        public Guid ID { get; set; }
        
    }

    /// <summary>
    /// Envelope for socket traffic: MessgeType names the kind, Value is any object, and Source and
    /// Client are free strings.
    /// </summary>
    public class SockectMessage
    {
        public string MessgeType { get; set; }
        public object Value { get; set; }
        public string Source { get; set; }
        public string Client { get; set; }
    }

    public class RespBarcodeData
    {
        public string Value { get; set; }
        public int Count { get; set; }
        public string EdIzm { get; set; }
    }

    public class RequestItem
    {
        public string SendDate { get; set; }
        public Guid RequestID { get; set; }
        public string Sender { get; set; }
        public string Status { get; set; }

        public int SkladType { get; set; }
    }

    /// <summary>
    /// CellsTPs is not initialized, so it stays null until a caller assigns a list.
    /// </summary>
    public class CellsInfoData
    {
        public string CellPosition { get; set; }
        public string FlavorName { get; set; }
        public string CellTypeName { get; set; }
        public int Count { get; set; }
        public List<TPInCell> CellsTPs { get; set; }
    }

    /// <summary>
    /// Inherits IsDone and Message, so a single object carries both the flavor fields and the
    /// outcome.
    /// </summary>
    public class FlavorData : RespData
    {
        public string FlavorName { get; set; }
        public string Mass { get; set; }
        public string Code { get; set; }
        public Guid RowID { get; set; }
    }

    public class TPInCell
    {
        public string TargetPointName { get; set; }
        public string TPID { get; set; }
    }

    public class WarehouseCellData
    {
        public Guid RefCell { get; set; }
        public Guid RowID { get; set; }
        public string Name { get; set; }
        public string Edizm { get; set; }
        public double? Count { get; set; }
    }

    /// <summary>
    /// Repeats IsDone and Message instead of deriving from RespData, and here Message is a string
    /// rather than object.
    /// </summary>
    public class DryWarehouceCellDataInfo
    {
        public bool IsDone { get; set; }
        public string Message { get; set; }
        public List<WarehouseCellData> CellData { get; set; }
    }

    public class DWInfo
    {
        public string TableContent { get; set; }
        public Guid[] TPsInfo { get; set; }
    }

    public class DrWinRequestData
    {
        public Guid ValueID { get; set; }
        public double Count { get; set; }
    }

    public class RDinRequestData
    {
        public Guid RID { get; set; }
        public int Count { get; set; }
    }

    public class DataMod
    {
        public int Count { get; set; }
        public Guid RowID { get; set; } 
    }

    /// <summary>
    /// Serializable lets runtime serializers handle it; DeliveryDataInformation below carries only
    /// RowID and Status.
    /// </summary>
    [Serializable]
    public class DeliveryData
    {
        public Guid RowID { get; set; }
        public int Row { get; set; }
        public int Cell { get; set; }
        public string Status { get; set; }
        public int Count { get; set; }
    }

    [Serializable]
    public class DeliveryDataInformation
    {
        public Guid RowID { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Keeps both Prise and OldPrise, a nullable Size, and composition flattened into the
    /// ComposData string.
    /// </summary>
    public class JALSAVEL_FlavorInfo
    {
        public Guid ID { get; set; }
        public string Desc { get; set; }
        public double Prise { get; set; }
        public double OldPrise { get; set; }
        public Nullable<double> Size { get; set; }
        public string BarCode { get; set; }
        public string Name { get; set; }
        public string ComposData { get; set; }
    }

    /// <summary>
    /// Key and value pair for one composition entry of the flavor named by refFlavor.
    /// </summary>
    public class JALSAVEL_CompositionInfo
    {
        public Guid ID { get; set; }
        public Guid refFlavor { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
