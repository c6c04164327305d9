// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
// This file stands in for the POS host itself: a plain in-memory host that runs a plug-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.InMemory
{
    /// <summary>
    /// A POS host kept in memory; creating it attaches it to PluginContext. Closed and deleted orders cannot be
    /// changed. Not thread-safe, except for the log and message lists.
    /// </summary>
    public sealed class InMemoryHost : IOperationService, ILog, INotificationService, IDisposable
    {
        private readonly Subject<EntityChangedEventArgs<IOrder>> _orderChanged = new Subject<EntityChangedEventArgs<IOrder>>();
        private readonly List<User> _users = new List<User>();
        private readonly List<PaymentType> _paymentTypes = new List<PaymentType>();
        private readonly List<ProductGroup> _groups = new List<ProductGroup>();
        private readonly List<Order> _orders = new List<Order>();
        private readonly Dictionary<string, string> _customData = new Dictionary<string, string>();
        private readonly List<KeyValuePair<string, Action<IViewManager>>> _buttons = new List<KeyValuePair<string, Action<IViewManager>>>();
        private readonly List<IPaymentProcessor> _paymentSystems = new List<IPaymentProcessor>();
        private readonly Device _pointOfSale = new Device { Name = "In-memory point of sale" };

        public InMemoryHost()
        {
            PluginContext.Attach(this, this, this, Shutdown);
        }

        public List<(string Level, string Message)> LogLines { get; } = new List<(string Level, string Message)>();
        public List<string> NotificationMessages { get; } = new List<string>();
        public List<string> ErrorMessages { get; } = new List<string>();
        public Guid HostTerminalId { get; set; } = Guid.NewGuid();
        public CultureInfo Culture { get; set; } = CultureInfo.GetCultureInfo("ru-RU");
        public bool AllCafeSessionsClosed { get; set; }
        public IReadOnlyDictionary<string, string> CustomData => _customData;
        public IReadOnlyList<string> PluginButtons => _buttons.Select(b => b.Key).ToArray();
        public IReadOnlyList<IPaymentProcessor> PaymentSystems => _paymentSystems.ToArray();
        public IReadOnlyList<IOrder> Orders => _orders.ToArray();
        public IFrontPlugin Plugin { get; private set; }
        public string ShutdownReason { get; private set; }

        public void LoadPlugin(IFrontPlugin plugin)
        {
            if (Plugin != null)
            {
                throw new InvalidOperationException("A plug-in is already loaded.");
            }

            Plugin = plugin ?? throw new ArgumentNullException(nameof(plugin));
        }

        /// <summary>Disposes the loaded plug-in and detaches the host from PluginContext.</summary>
        public void Dispose()
        {
            UnloadPlugin();
            _orderChanged.OnCompleted();
            if (PluginContext.Operations == this)
            {
                PluginContext.Attach(null, null, null, null);
            }
        }

        public IUser AddUser(string name, string pin)
        {
            if (string.IsNullOrEmpty(pin) || _users.Any(u => u.Pin == pin))
            {
                throw new ArgumentException("The PIN is empty or taken.", nameof(pin));
            }

            var user = new User { Name = name, Pin = pin };
            _users.Add(user);
            return user;
        }

        public IPaymentType AddPaymentType(string name, string paymentSystemKey, bool isEnabled = true, bool isHidden = false)
        {
            var type = new PaymentType { Name = name, PaymentSystemKey = paymentSystemKey, IsEnabled = isEnabled, IsHidden = isHidden };
            _paymentTypes.Add(type);
            return type;
        }

        public IProductGroup AddProductGroup(string name, IProductGroup parent = null)
        {
            var group = new ProductGroup { Name = name, Parent = parent == null ? null : Own(_groups, parent) };
            group.Parent?.Groups.Add(group);
            _groups.Add(group);
            return group;
        }

        /// <summary>The group may be null (a product outside any group).</summary>
        public IProduct AddProduct(string name, IProductGroup group)
        {
            var product = new Product { Name = name };
            if (group != null)
            {
                Own(_groups, group).Products.Add(product);
            }

            return product;
        }

        public IOrder CreateOrder()
        {
            var order = new Order { Number = _orders.Count + 1, Cashier = _users.FirstOrDefault(), LastChangedTerminalId = HostTerminalId };
            _orders.Add(order);
            Changed(order);
            return order;
        }

        public IOrderProductItem AddProductItem(IOrder order, IProduct product, decimal sum, params (IProduct product, decimal sum)[] modifiers)
        {
            return AddItem(order, new ProductItem { Line = Line.Of((product, sum), modifiers) });
        }

        public IOrderCompoundItem AddCompoundItem(IOrder order, (IProduct product, decimal sum) primary,
            (IProduct product, decimal sum)? secondary = null, params (IProduct product, decimal sum)[] commonModifiers)
        {
            return AddCompoundItem(order, primary, null, secondary, null, commonModifiers);
        }

        /// <summary>A compound item whose components carry modifiers of their own (null lists mean none).</summary>
        public IOrderCompoundItem AddCompoundItem(IOrder order, (IProduct product, decimal sum) primary,
            IEnumerable<(IProduct product, decimal sum)> primaryModifiers, (IProduct product, decimal sum)? secondary,
            IEnumerable<(IProduct product, decimal sum)> secondaryModifiers, IEnumerable<(IProduct product, decimal sum)> commonModifiers)
        {
            return AddItem(order, new CompoundItem
            {
                Primary = Line.Of(primary, primaryModifiers),
                Secondary = secondary == null ? null : Line.Of(secondary.Value, secondaryModifiers),
                CommonModifiers = Line.List(commonModifiers)
            });
        }

        /// <summary>Marks the item Deleted: it stays in Items but leaves ResultSum.</summary>
        public void DeleteItem(IOrder order, IOrderRootItem item)
        {
            var own = OpenOrder(order);
            (own.ItemList.FirstOrDefault(i => i == item) ?? throw new ArgumentException("The item is not in the order.")).Deleted = true;
            Changed(own);
        }

        public void SetLastChangedTerminal(IOrder order, Guid terminalId)
        {
            Own(_orders, order).LastChangedTerminalId = terminalId;
            Changed(order);
        }

        public void SetOrderStatus(IOrder order, OrderStatus status)
        {
            Own(_orders, order).Status = status;
            Changed(order);
        }

        /// <summary>
        /// Pays the unprocessed items of registered payment systems silently (each is marked Processed once paid;
        /// items added as processed externally are skipped), then marks every item Processed and closes the order.
        /// A refusal adds an error message, keeps the order open and returns false.
        /// </summary>
        public bool CloseOrder(IOrder order)
        {
            var own = OpenOrder(order);
            var paid = false;
            foreach (var item in own.PaymentList.Where(p => p.Status != PaymentStatus.Processed).ToArray())
            {
                var system = FindPaymentSystem(item);
                if (system == null)
                {
                    continue;
                }

                var context = new PaymentDataContext();
                try
                {
                    if (!system.CanPaySilently(item.Sum, own.Id, item.Type.Id, context))
                    {
                        throw new PaymentActionFailedException($"{system.PaymentSystemName} cannot pay {item.Sum} by \"{item.Type.Name}\".", false);
                    }

                    system.PaySilently(item.Sum, own, item, Guid.NewGuid(), _pointOfSale, Cashier(own), _pointOfSale, context);
                }
                catch (Exception ex)
                {
                    Fail($"Payment of order #{own.Number} failed.", ex);
                    if (paid)
                    {
                        Changed(own);
                    }

                    return false;
                }

                item.Status = PaymentStatus.Processed;
                paid = true;
            }

            own.PaymentList.ForEach(p => p.Status = PaymentStatus.Processed);
            own.Status = OrderStatus.Closed;
            Changed(own);
            return true;
        }

        /// <summary>Returns the payments of a closed order first, then marks the order Deleted.</summary>
        public void DeleteOrder(IOrder order)
        {
            var own = Own(_orders, order);
            if (own.Status == OrderStatus.Deleted)
            {
                throw new InvalidOperationException($"Order #{own.Number} is already deleted.");
            }

            if (own.Status == OrderStatus.Closed)
            {
                ReturnPaymentsCore(own);
            }

            own.Status = OrderStatus.Deleted;
            Changed(own);
        }

        /// <summary>
        /// Returns every Processed item (those of registered systems through ReturnPaymentSilently) and marks it
        /// Returned; a refused return leaves the item Processed and adds an error message.
        /// </summary>
        public void ReturnPayments(IOrder order)
        {
            if (ReturnPaymentsCore(Own(_orders, order)))
            {
                Changed(order);
            }
        }

        /// <summary>Runs the button's callback; an exception from it becomes an error message and a log line.</summary>
        public void PressPluginButton(string caption, IViewManager viewManager)
        {
            var button = _buttons.FirstOrDefault(b => b.Key == caption).Value
                ?? throw new InvalidOperationException($"There is no plug-in button \"{caption}\".");
            try
            {
                button(viewManager);
            }
            catch (Exception ex)
            {
                Fail($"Plug-in button \"{caption}\" failed.", ex);
            }
        }

        private void Shutdown(string reason)
        {
            ShutdownReason = reason;
            Write("Info", "Plug-in shut down: " + reason);
            UnloadPlugin();
        }

        private void UnloadPlugin()
        {
            var plugin = Plugin;
            Plugin = null;
            plugin?.Dispose();
        }

        private static T Own<T>(List<T> list, object entity)
            where T : class
        {
            return entity is T own && list.Contains(own) ? own : throw new ArgumentException($"The {typeof(T).Name} is not of this host.");
        }

        private Order OpenOrder(IOrder order)
        {
            var own = Own(_orders, order);
            return own.Status != OrderStatus.Closed && own.Status != OrderStatus.Deleted
                ? own
                : throw new InvalidOperationException($"Order #{own.Number} is {own.Status} and cannot be changed.");
        }

        private T AddItem<T>(IOrder order, T item)
            where T : OrderItem
        {
            OpenOrder(order).ItemList.Add(item);
            Changed(order);
            return item;
        }

        private IUser Cashier(Order order) => order.Cashier ?? _users.FirstOrDefault();

        private IPaymentProcessor FindPaymentSystem(PaymentItem item) =>
            item.IsProcessedExternally ? null : _paymentSystems.FirstOrDefault(s => s.PaymentSystemKey == item.Type.PaymentSystemKey);

        private bool ReturnPaymentsCore(Order order)
        {
            var changed = false;
            foreach (var item in order.PaymentList.Where(p => p.Status == PaymentStatus.Processed).ToArray())
            {
                try
                {
                    FindPaymentSystem(item)?.ReturnPaymentSilently(item.Sum, order.Id, item.Type.Id, Guid.NewGuid(), _pointOfSale,
                        Cashier(order), _pointOfSale, new PaymentDataContext());
                    item.Status = PaymentStatus.Returned;
                    changed = true;
                }
                catch (Exception ex)
                {
                    Fail($"Return of a payment of order #{order.Number} failed.", ex);
                }
            }

            return changed;
        }

        private Order OpenOrderFor(IOrder order, ICredentials credentials)
        {
            return credentials is User user && _users.Contains(user)
                ? OpenOrder(order)
                : throw new AuthenticationException("The credentials are not valid on this host.");
        }

        private PaymentItem NewPaymentItem(Order order, IPaymentItem paymentItem)
        {
            var own = order.PaymentList.FirstOrDefault(p => p == paymentItem) ?? throw new ArgumentException("The payment item is not in the order.");
            return own.Status == PaymentStatus.New ? own : throw new InvalidOperationException($"The payment item is {own.Status}.");
        }

        private IPaymentItem AddPayment(decimal sum, bool isProcessed, IPaymentType type, IOrder order, ICredentials credentials)
        {
            var item = new PaymentItem { Sum = sum, Type = Own(_paymentTypes, type), IsProcessedExternally = isProcessed };
            OpenOrderFor(order, credentials).PaymentList.Add(item);
            Changed(order);
            return item;
        }

        private void Changed(IOrder order)
        {
            try
            {
                _orderChanged.OnNext(new EntityChangedEventArgs<IOrder>(order));
            }
            catch (Exception ex)
            {
                Write("Error", "An OrderChanged subscriber failed.\n" + ex);
            }
        }

        /// <summary>A payment system's refusal shows its message; anything else is also logged.</summary>
        private void Fail(string what, Exception ex)
        {
            Add(ErrorMessages, ex.Message);
            if (!(ex is PaymentActionFailedException))
            {
                Write("Error", what + "\n" + ex);
            }
        }

        private static void Add(List<string> list, string message)
        {
            lock (list)
            {
                list.Add(message);
            }
        }

        private void Write(string level, string message)
        {
            lock (LogLines)
            {
                LogLines.Add((level, message));
            }
        }

        private void Write(string level, string format, params object[] args) => Write(level, string.Format(CultureInfo.InvariantCulture, format, args));

        IObservable<EntityChangedEventArgs<IOrder>> INotificationService.OrderChanged => _orderChanged;

        IOrder IOperationService.GetOrderById(Guid orderId) =>
            _orders.FirstOrDefault(o => o.Id == orderId) ?? throw new EntityNotFoundException($"There is no order {orderId}.");

        IOrder IOperationService.TryGetOrderById(Guid orderId) => _orders.FirstOrDefault(o => o.Id == orderId);

        IReadOnlyList<IPaymentType> IOperationService.GetActivePaymentTypes(string paymentSystemKey) =>
            _paymentTypes.Where(t => t.PaymentSystemKey == paymentSystemKey).ToArray();

        IReadOnlyList<IPaymentType> IOperationService.GetPaymentTypes() => _paymentTypes.ToArray();
        IReadOnlyList<IProductGroup> IOperationService.GetProductGroups() => _groups.ToArray();
        void IOperationService.AddErrorMessage(string message, string source) => Add(ErrorMessages, message);
        void IOperationService.AddNotificationMessage(string message, string source) => Add(NotificationMessages, message);

        /// <summary>
        /// This stub ignores canProcessWithoutOrder and never calls ReturnPaymentWithoutOrder,
        /// while the host's SDK uses that flag to tell whether the payment system may process
        /// payments without an order.
        /// </summary>
        IDisposable IOperationService.RegisterPaymentSystem(IPaymentProcessor paymentSystem, bool canProcessWithoutOrder)
        {
            var key = paymentSystem?.PaymentSystemKey;
            if (string.IsNullOrEmpty(key) || _paymentSystems.Any(s => s.PaymentSystemKey == key))
            {
                throw new InvalidOperationException($"The payment system key \"{key}\" is empty or already registered.");
            }

            _paymentSystems.Add(paymentSystem);
            return Disposable.Create(() => _paymentSystems.Remove(paymentSystem));
        }

        ICredentials IOperationService.GetDefaultCredentials() =>
            _users.FirstOrDefault() ?? throw new AuthenticationException("The host has no users.");

        ICredentials IOperationService.AuthenticateByPin(string pin) =>
            _users.FirstOrDefault(u => u.Pin == pin) ?? throw new AuthenticationException("No user has this PIN.");

        IDisposable IOperationService.AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
        {
            var button = new KeyValuePair<string, Action<IViewManager>>(caption ?? throw new ArgumentNullException(nameof(caption)),
                callback ?? throw new ArgumentNullException(nameof(callback)));
            _buttons.Add(button);
            return Disposable.Create(() => _buttons.Remove(button));
        }

        IPaymentItem IOperationService.AddExternalPaymentItem(decimal sum, bool isProcessed, string externalData, string comment,
            IPaymentType paymentType, IOrder order, ICredentials credentials) => AddPayment(sum, isProcessed, paymentType, order, credentials);

        IPaymentItem IOperationService.AddNonExternalPaymentItem(decimal sum, string additionalData, IPaymentType paymentType, IOrder order,
            ICredentials credentials) => AddPayment(sum, false, paymentType, order, credentials);

        void IOperationService.DeleteExternalPaymentItem(IPaymentItem paymentItem, IOrder order, ICredentials credentials)
        {
            var own = OpenOrderFor(order, credentials);
            own.PaymentList.Remove(NewPaymentItem(own, paymentItem));
            Changed(own);
        }

        void IOperationService.SetPaymentItemSum(decimal sum, IPaymentItem paymentItem, IOrder order, ICredentials credentials)
        {
            NewPaymentItem(OpenOrderFor(order, credentials), paymentItem).Sum = sum;
            Changed(order);
        }

        string IOperationService.TryGetCustomData(string key) => key != null && _customData.TryGetValue(key, out var value) ? value : null;
        bool IOperationService.TryRemoveCustomData(string key) => key != null && _customData.Remove(key);
        void IOperationService.AddOrUpdateCustomData(string key, string value) => _customData[key] = value;
        IReadOnlyList<KeyValuePair<string, string>> IOperationService.GetAllCustomData() => _customData.ToArray();
        ITerminal IOperationService.GetHostTerminal() => new Device { Id = HostTerminalId, Name = "In-memory terminal", Culture = Culture };
        ITerminalSettings IOperationService.GetHostTerminalSettings() => new Device { Id = HostTerminalId, Culture = Culture };
        bool IOperationService.IsAllCafeSessionsClosed() => AllCafeSessionsClosed;

        void ILog.Info(string message) => Write("Info", message);
        void ILog.InfoFormat(string format, object arg) => Write("Info", format, arg);
        void ILog.InfoFormat(string format, object arg0, object arg1) => Write("Info", format, arg0, arg1);
        void ILog.InfoFormat(string format, object arg0, object arg1, object arg2) => Write("Info", format, arg0, arg1, arg2);
        void ILog.InfoFormat(string format, params object[] args) => Write("Info", format, args);
        void ILog.Warn(string message) => Write("Warn", message);
        void ILog.WarnFormat(string format, object arg) => Write("Warn", format, arg);
        void ILog.WarnFormat(string format, object arg0, object arg1) => Write("Warn", format, arg0, arg1);
        void ILog.WarnFormat(string format, object arg0, object arg1, object arg2) => Write("Warn", format, arg0, arg1, arg2);
        void ILog.WarnFormat(string format, params object[] args) => Write("Warn", format, args);
        void ILog.Error(string message) => Write("Error", message);
        void ILog.Error(string message, Exception exception) => Write("Error", message + "\n" + exception);
        void ILog.ErrorFormat(string format, object arg) => Write("Error", format, arg);
        void ILog.ErrorFormat(string format, object arg0, object arg1) => Write("Error", format, arg0, arg1);
        void ILog.ErrorFormat(string format, object arg0, object arg1, object arg2) => Write("Error", format, arg0, arg1, arg2);
        void ILog.ErrorFormat(string format, params object[] args) => Write("Error", format, args);
    }
}
