/*
 * Runs the loyalty plug-in end to end inside the in-memory host, against a local loyalty server
 * built from a shared LoyaltyState, so tests can drive it through the kiosk processor and read
 * back orders, stored custom data, logs and the server's state. The constructor has a fixed order:
 * start the server, fill the host with a user, payment types and products, write the config file,
 * and only then load the plug-in, because start-up reads all of these. The config path,
 * ServiceFactory and BrirariaRecipient are shared by every run, which is why parallel test
 * execution is disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Get.Component.KioskExternalOperations.Enums;
using Get.Component.KioskExternalOperations.Handlers;
using Get.Component.KioskExternalOperations.Models.Loyalty;
using Get.Component.KioskExternalOperations.Models.Loyalty.Requests;
using Get.Component.KioskExternalOperations.Models.Loyalty.Responses;
using Get.Plugin.Loyalty.Briraria.MELSAVEL;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using MELSAVEL.Data.DTO.Core;
using MelsavelServer;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.InMemory;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MELSAVEL.Tests
{
    /// <summary>
    /// One run of the plug-in as the host runs it, behind the licence: the in-memory host, the loyalty
    /// service stand-in on a loopback port, the config file, then the plug-in's constructor.
    /// </summary>
    internal sealed class PluginRun : IDisposable
    {
        /// <summary>
        /// Matches the first customer in State, so Identify with its defaults finds that customer.
        /// </summary>
        public const string Code = "123456";
        public const string Phone = "+79161234567";

        public readonly InMemoryHost Host = new InMemoryHost();
        /// <summary>
        /// The company login and key equal the username and password written to the config, so the
        /// start-up API check passes; the second customer is blocked.
        /// </summary>
        public readonly LoyaltyState State = new LoyaltyState
        {
            Company = new LoyaltyCompany { Name = "Test", Login = "company-1", ApiKey = "secret-key", MaxPointsShare = 0.5m, CashbackRate = 0.05m },
            Customers =
            {
                new LoyaltyCustomer { Uid = Guid.NewGuid(), Code = Code, Phone = Phone, Name = "Ivan Petrov", Email = "ivan@example.com", Points = 500 },
                new LoyaltyCustomer { Uid = Guid.NewGuid(), Code = "345678", Phone = "+79163456789", Name = "Blocked", Points = 300, Blocked = true }
            }
        };
        public readonly string Url;
        public readonly IProductGroup Food, Drinks;
        public readonly IProduct Burger, Beer;
        public IPaymentType BonusType, Cash;
        public MelsavelLoyaltyPlugin Plugin;
        private readonly WebApplication _server;

        /// <summary>
        /// One path shared by every run, so each run deletes and rewrites the same file.
        /// </summary>
        public static string ConfigFile => Path.Combine(CoreData.ConfigPath, CoreData.LoyaltyServiceName + ".json");

        /// <param name="setup">Runs before the start instead of adding the bonus payment type.</param>
        /// <param name="config">Changes to the config file; null writes none.</param>
        public PluginRun(Action<PluginRun> setup = null, Action<JObject> config = null, bool writeConfig = true)
        {
            // Port 0 lets the OS pick a free port; the real address is read back from Urls once
            // the server has started.
            _server = MelsavelServerApp.Create(new[] { "--urls", "http://127.0.0.1:0" }, State);
            _server.StartAsync().GetAwaiter().GetResult();
            // The trailing slash is part of the base URL written to the config; settings tests
            // compare the helper's BaseUrl with this exact string.
            Url = _server.Urls.First() + "/";

            Host.AddUser("Cashier", "1111");
            Cash = Host.AddPaymentType("Cash", "CASH");
            Food = Host.AddProductGroup("Food");
            Drinks = Host.AddProductGroup("Drinks");
            Burger = Host.AddProduct("Burger", Food);
            Beer = Host.AddProduct("Beer", Drinks);
            // A setup action replaces the default bonus payment type, so start-up tests can build
            // none, several or hidden ones.
            if (setup == null)
                BonusType = Host.AddPaymentType("Bonuses", CoreData.PaymentSystemKey);
            else
                setup(this);

            // Removes the previous run's file; with writeConfig false no file exists, and the
            // plug-in writes its defaults on start.
            if (File.Exists(ConfigFile))
                File.Delete(ConfigFile);
            if (writeConfig)
            {
                var json = new JObject
                {
                    [CoreData.PinParamName] = "1234",
                    [CoreData.FullLogParamName] = "False",
                    [CoreData.BaseUrlParamName] = Url,
                    [CoreData.UsernameParamName] = "company-1",
                    [CoreData.PasswordParamName] = "secret-key",
                    [CoreData.SkipProductsGroupsParamName] = new JArray(Drinks.Id.ToString())
                };
                // Runs after the defaults are filled in, so it can overwrite or blank any key
                // before the file is written.
                config?.Invoke(json);
                Directory.CreateDirectory(CoreData.ConfigPath);
                File.WriteAllText(ConfigFile, json.ToString());
            }

            Plugin = new MelsavelLoyaltyPlugin();
            Host.LoadPlugin(Plugin);
        }

        /// <summary>
        /// Looks up the processor registered under the service name on each call; once the plug-in
        /// is disposed the lookup returns null and this property throws.
        /// </summary>
        public ILoyaltyExternalOperationsProcessor Kiosk => BrirariaRecipient.GetRegistered(CoreData.BrirariaServiceName).Processor;

        /// <summary>
        /// Live balance of the first customer as the server holds it, so it reflects any spend or
        /// cashback the plug-in has caused.
        /// </summary>
        public decimal Points => State.Customers[0].Points;

        /// <summary>A burger of 500 and a beer of 300 from the skipped group.</summary>
        public IOrder NewOrder()
        {
            var order = Host.CreateOrder();
            Host.AddProductItem(order, Burger, 500);
            Host.AddProductItem(order, Beer, 300);
            return order;
        }

        public LoyaltyIdentifyGuestResponse Identify(IOrder order, IdentifierType type = IdentifierType.Phone, string identifier = Phone)
        {
            // Defaults to identification by phone with the first customer's phone.
            return Kiosk.IdentifyGuestOperation(new LoyaltyIdentifyGuestRequest { OrderId = order.Id, IdentifierType = type, Identifier = identifier });
        }

        public LoyaltyHoldPaymentResponse Hold(IOrder order, int points)
        {
            // The request sum is points times 100: Hold(order, 50) sends PaymentSum 5000.
            return Kiosk.HoldPaymentOperation(new LoyaltyHoldPaymentRequest { OrderId = order.Id, PaymentSum = points * 100, PaymentSystemKey = CoreData.PaymentSystemKey });
        }

        public CustomData Stored(IOrder order)
        {
            // The success flag is discarded, so callers get whatever TryGet left in the out value.
            ServiceFactory.GetService<ICustomDataService>().TryGet(order.Id, out var customData);
            return customData;
        }

        /// <summary>
        /// SingleOrDefault gives null when the order has no bonus payment and throws when it has
        /// more than one.
        /// </summary>
        public IPaymentItem BonusItem(IOrder order) => order.Payments.SingleOrDefault(p => p.Type.PaymentSystemKey == CoreData.PaymentSystemKey);

        /// <summary>
        /// Substring match against every host log message so far.
        /// </summary>
        public bool Logged(string text) => Host.LogLines.Any(l => l.Message.Contains(text));

        public void Dispose()
        {
            Host.Dispose();
            // Blocks until the server has stopped and been disposed, so nothing from this run is
            // still serving when the next test starts.
            _server.StopAsync().GetAwaiter().GetResult();
            _server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
