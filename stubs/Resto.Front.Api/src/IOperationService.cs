// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>Reads and changes the host's data. Changes to payments need credentials.</summary>
    public interface IOperationService
    {
        /// <summary>Throws EntityNotFoundException when no order has this id.</summary>
        IOrder GetOrderById(Guid orderId);
        /// <summary>Null when no order has this id.</summary>
        IOrder TryGetOrderById(Guid orderId);
        /// <summary>The non-deleted payment types bound to this payment system key.</summary>
        IReadOnlyList<IPaymentType> GetActivePaymentTypes(string paymentSystemKey);
        IReadOnlyList<IPaymentType> GetPaymentTypes();
        IReadOnlyList<IProductGroup> GetProductGroups();
        void AddErrorMessage(string message, string source);
        void AddNotificationMessage(string message, string source);
        /// <summary>Disposing the result unregisters the payment system.</summary>
        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentSystem, bool canProcessWithoutOrder);
        /// <summary>Throws AuthenticationException when the host has no users.</summary>
        ICredentials GetDefaultCredentials();
        /// <summary>Throws AuthenticationException when no user has this PIN.</summary>
        ICredentials AuthenticateByPin(string pin);
        /// <summary>Disposing the result removes the button.</summary>
        IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);
        IPaymentItem AddExternalPaymentItem(decimal sum, bool isProcessed, string externalData, string comment,
            IPaymentType paymentType, IOrder order, ICredentials credentials);
        void DeleteExternalPaymentItem(IPaymentItem paymentItem, IOrder order, ICredentials credentials);
        /// <summary>Adds a payment item the host processes itself (not an external one).</summary>
        IPaymentItem AddNonExternalPaymentItem(decimal sum, string additionalData, IPaymentType paymentType, IOrder order,
            ICredentials credentials);
        void SetPaymentItemSum(decimal sum, IPaymentItem paymentItem, IOrder order, ICredentials credentials);
        /// <summary>Null when nothing is stored under the key.</summary>
        string TryGetCustomData(string key);
        bool TryRemoveCustomData(string key);
        void AddOrUpdateCustomData(string key, string value);
        IReadOnlyList<KeyValuePair<string, string>> GetAllCustomData();
        ITerminal GetHostTerminal();
        ITerminalSettings GetHostTerminalSettings();
        bool IsAllCafeSessionsClosed();
    }
}
