/*
 * Talks to the bonus web API through a WebMelsavelBase built from the settings helper's OrgId,
 * Token and BaseUrl. Each method builds a relative URI, sends a GET or POST, hands failures to
 * WebClientHelper.ThrowWebException or raises a user exception, logs the exchange and deserializes
 * the JSON response. Order sums are written with two decimals in the "en" culture, so the decimal
 * separator is a dot. A phone lookup returns null for most failures instead of throwing. Closed
 * orders are posted as transactions built by the transaction helper, and refunds post to the
 * transaction's refund endpoint.
 */
using Data.DTO.Core;
using Data.DTO.WebApi;
using Data.DTO.WebApi.BonusSystem;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Extensions;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using MELSAVEL.Data.DTO.Core;
using MELSAVEL.WebAPI;
using MELSAVEL.WebAPI.Exceptions;
using System.Globalization;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Services
{
    /// <summary>
    /// Class to work with Web API bonus systems
    /// </summary>
    internal class WebClientService : IWebClientService
    {
        /// <summary>
        /// Log service
        /// </summary>
        private readonly ILogService _log;

        /// <summary>
        /// Transaction helper
        /// </summary>
        private readonly ITransactionHelper _transactionHelper;

        /// <summary>
        /// Plugin helper
        /// </summary>
        private readonly ISettingsHelper _settingsHelper;

        /// <summary>
        /// Built from the settings values read when SetMelsavelBase runs, so changed credentials
        /// take effect only after SetMelsavelBase is called again.
        /// </summary>
        private WebMelsavelBase _webMelsavelBase;
        private readonly string _source = nameof(WebClientService);

        /// <summary>
        /// WebClientService constructor.
        /// </summary>
        public WebClientService()
        {
            // Dependencies come from ServiceFactory, so the factory must be initialized before
            // this class is constructed.
            _log = ServiceFactory.GetService<ILogService>();
            _settingsHelper = ServiceFactory.GetService<ISettingsHelper>();
            _transactionHelper = ServiceFactory.GetService<ITransactionHelper>();

            SetMelsavelBase();
        }

        public void SetMelsavelBase()
        {
            // The login, password and URL are copied from the settings helper at this moment.
            var melsavelData = new MELSAVELData()
            {
                Login = _settingsHelper.OrgId,
                Password = _settingsHelper.Token,
                Url = _settingsHelper.BaseUrl
            };

            _webMelsavelBase = new WebMelsavelBase(melsavelData);
        }

        /// <summary>
        /// Get company setting
        /// </summary>
        /// <returns>Company setting</returns>
        public CompanySettings GetCompanySettings()
        {
            var response = _webMelsavelBase.GetRequest("settings");

            // On a non-success status the response goes to ThrowWebException with an empty detail
            // string.
            if (!response.IsSuccessStatusCode)
                WebClientHelper.ThrowWebException("Unable to get company settings.",
                    response,
                    "");

            _webMelsavelBase.LogRequestInfo(_source, "", response);
            // .Result blocks the calling thread until the response body has been read.
            return JsonConvert.DeserializeObject<CompanySettings>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Get client info by code
        /// </summary>
        /// <param name="code">Client code</param>
        /// <param name="orderSum">Order sum</param>
        /// <param name="ignorableProductsSum">Sum of products, that shouldn't be paid with points</param>
        /// <param name="exchangeCode">Should withdraw code</param>
        /// <returns>Client info</returns>
        public ClientInfo GetClientInfoByCode(string code, decimal orderSum, decimal ignorableProductsSum, bool exchangeCode)
        {
            // For code "123", sum 1234.5, exchangeCode true and an ignorable sum of 100, the URI
            // is
            // "customers/find?code=123&exchangeCode=True&total=1234.50&skipLoyaltyTotal=100.00".
            var uri = AddIgnorableParamIfSumNotZero(ignorableProductsSum,
            $"customers/find?code={code}&exchangeCode={exchangeCode}&total={orderSum.ToString("0.00", CultureInfo.GetCultureInfo("en"))}");

            var response = _webMelsavelBase.GetRequest(uri);

            if (!response.IsSuccessStatusCode)
            {
                // A 404 becomes a UserDefinedException with a readable message, while other
                // failure statuses go to ThrowWebException with the code.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)

                    throw new UserDefinedException(Resources.CodeEnteredIncorrectlyOrAlreadyUsed);

                else
                    WebClientHelper.ThrowWebException("Unable to get client info by code.", response, code);
            }

            _webMelsavelBase.LogRequestInfo(_source, "", response);
            return JsonConvert.DeserializeObject<ClientInfo>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Get client info by phone number
        /// </summary>
        /// <param name="phone">Phone number</param>
        /// <param name="orderSum">Order sum</param>
        /// <param name="ignorableProductsSum">Sum of products, that shouldn't be paid with points</param>
        /// <returns>Client info</returns>
        public ClientInfo GetClientInfoByPhone(string phone, decimal orderSum, decimal ignorableProductsSum)
        {
            // A raw "+" in a query string is read as a space, so it is percent-encoded as %2B.
            var wrappedPhoneNumber = phone
                                     .Replace("+", "%2B");

            var uri = AddIgnorableParamIfSumNotZero(ignorableProductsSum,
                                    $"customers/find?phone={wrappedPhoneNumber}&total={orderSum.ToString("0.00", CultureInfo.GetCultureInfo("en"))}");

            var response = _webMelsavelBase.GetRequest(uri);
            // The exchange is logged before the status check, so failed lookups are logged too.
            _webMelsavelBase.LogRequestInfo(_source, "", response);

            var responseString = response.Content.ReadAsStringAsync().Result;

            if (!response.IsSuccessStatusCode)
            {
                // Only the error codes participantIsBlocked and unauthorized are passed to
                // ThrowWebException. Any other code, or a body that deserializes to null, is
                // logged and returns null, so callers must handle a null result.
                var errorMessage = JsonConvert.DeserializeObject<ResponseErrorDto>(responseString);

                if (errorMessage != null &&
                   (errorMessage.ErrorCode == "participantIsBlocked" ||
                   errorMessage.ErrorCode == "unauthorized"))
                {
                    WebClientHelper.ThrowWebException("Unable to get client info by phone.", response, phone, errorMessage);
                }

                PluginContext.Log.Info(_source, $"Unable to get client info by phone '{wrappedPhoneNumber}'.");
                return null;
            }

            return JsonConvert.DeserializeObject<ClientInfo>(responseString);
        }

        /// <summary>
        /// Send order data to create promotion
        /// </summary>
        /// <param name="order">Order</param>
        /// <returns>Registered order id</returns>
        public SentTransactionData SendClosedWithBonusOrderData(IOrder order, IUser cashier)
        {
            // The transaction body is built by the transaction helper from the order.
            var transaction = _transactionHelper.CreateTransactionForOrder(order);
            return SendClosedOrderData(order, transaction, "Unable to send closed with bonus regular order data");
        }

        public void RefundTransaction(SentTransactionData sourceTransaction)
        {
            // For a transaction id of 42, the URI is "operations/42/refund".
            var uri = $"operations/{sourceTransaction.TransactionId}/refund";
           
            var jsonString = JsonConvert.SerializeObject(new TransactionRefund());
            // The request body is logged only when full logging is on.
            if (_settingsHelper.FullLog)
                PluginContext.Log.Info("Request body [" + uri + "]: " + jsonString);
            var response = _webMelsavelBase.PostRequest(uri, jsonString);

            if (!response.IsSuccessStatusCode)
                WebClientHelper.ThrowWebException("Unable to refund transaction", response, jsonString);

            _webMelsavelBase.LogRequestInfo(_source, jsonString, response);
        }

        /// <summary>
        /// Send closed order data and getting response
        /// </summary>
        /// <param name="order">Order</param>
        /// <param name="transaction">Transaction</param>
        /// <param name="errorMessage">Error message</param>
        /// <returns>Sent order data</returns>
        private SentTransactionData SendClosedOrderData(IOrder order, TransactionRequest transaction, string errorMessage)
        {
            var uri = "operations";

            var jsonString = JsonConvert.SerializeObject(transaction);
            if (_settingsHelper.FullLog)
                PluginContext.Log.Info("Request body [" + uri + "]: " + jsonString);
            // Every closed-order transaction is posted to the "operations" endpoint.
            var response = _webMelsavelBase.PostRequest(uri, jsonString);

            if (!response.IsSuccessStatusCode)
                WebClientHelper.ThrowWebException(errorMessage, response, jsonString);

            _webMelsavelBase.LogRequestInfo(_source, jsonString, response);

            // The id returned by the server is stored together with the order's id and number, and
            // RefundTransaction later uses that id to build its URI.
            var data = JsonConvert.DeserializeObject<TransactionResponse>(response.Content.ReadAsStringAsync().Result);

            return new SentTransactionData()
            {
                TransactionId = data.TransactionId,
                OrderId = order.Id,
                OrderNumber = order.Number
            };
        }

        /// <summary>
        /// Add ignorable param to URI if ignorable sum not zero
        /// </summary>
        /// <param name="ignorableProductsSum">Sum of products, that shouldn't be paid with points</param>
        /// <param name="uri">URI</param>
        /// <returns>URI with/without ignorable param</returns>
        private string AddIgnorableParamIfSumNotZero(decimal ignorableProductsSum, string uri)
        {
            // A zero or negative sum leaves the URI unchanged, while 12.5 appends
            // "&skipLoyaltyTotal=12.50". The "&" is correct because callers always pass a URI that
            // already has a query string.
            if (ignorableProductsSum > decimal.Zero)
                return uri + "&skipLoyaltyTotal=" + ignorableProductsSum.ToString("0.00", CultureInfo.GetCultureInfo("en"));
            return uri;
        }
    }
}
