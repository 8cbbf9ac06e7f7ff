/*
 * Declares a WCF service contract keyed mostly by a device ID string: clients fetch jobs, a time
 * limit, delivery requests and delivery information, report a local address, and mark a command
 * complete by its row GUID.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using DevData;

namespace NORDEVIK
{
    [ServiceContract]
    public interface IDevService
    {
        [OperationContract]
        List<Job> GetJob(string DevID);

        [OperationContract]
        int GetLimitTime(string DevID);

        [OperationContract]
        List<DeliveryData> GetDeliveryRequests(string DevID);

        [OperationContract]
        List<DeliveryDataInformation> GetDeliveryInformation(string DevID);

        [OperationContract]
        void LocalAdress(string DevID, string Adress);

        [OperationContract]
        void SetCompleateCommand(Guid RowID);
    }

}
