using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;

namespace IDWedgePro
{
    /**
     * @brief Service class which is exposed through an endpoint
     */
    [ServiceContract]
    public interface IService
    {
        /**
         * @brief method of getting the data
         *
         * This method representation is what the client will call to
         * during run time.
         *
         * @return string which must contain pipe separated data elements
         */
        [OperationContract]
        [WebInvoke(Method = "GET",
                    ResponseFormat = WebMessageFormat.Json,
                    BodyStyle = WebMessageBodyStyle.Bare,
                    RequestFormat = WebMessageFormat.Json,
                    UriTemplate = "/ReceiveDetails")]
        string ReceiveDetails();

        /**
         * @brief method of clear data
         *
         * This method representation is what the client will call to
         * clear the existq data in the content object.
         *
         * @return none
         */
        [OperationContract]
        [WebInvoke(Method = "GET",
                    ResponseFormat = WebMessageFormat.Json,
                    BodyStyle = WebMessageBodyStyle.Bare,
                    RequestFormat = WebMessageFormat.Json,
                    UriTemplate = "/ClearData")]
        void ClearData();

        /**
         * @brief method of requesting the image process
         *
         * This method representation is what the client will call to
         * trigger the request image process
         *
         * @return none
         */
        [OperationContract]
        [WebInvoke(Method = "GET",
                    ResponseFormat = WebMessageFormat.Json,
                    BodyStyle = WebMessageBodyStyle.Bare,
                    RequestFormat = WebMessageFormat.Json,
                    UriTemplate = "/RequestImage")]
        void RequestImage();

        /**
         * @brief method of getting the scanner info
         *
         * This method representation is what the client will call get
         * the scanner info including serial number and scanner model
         *
         * @return string representing the scanner info
         */
        [OperationContract]
        [WebInvoke(Method = "GET",
                    ResponseFormat = WebMessageFormat.Json,
                    BodyStyle = WebMessageBodyStyle.Bare,
                    RequestFormat = WebMessageFormat.Json,
                    UriTemplate = "/ReceiveScannerInfo")]
        string ReceiveScannerInfo();
    }
}
