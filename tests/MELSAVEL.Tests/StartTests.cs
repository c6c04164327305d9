/*
 * Tests plug-in start-up and shutdown: what a good start registers with the host and the kiosk
 * component, what Dispose takes away, and the error each bad payment-type or API setting produces.
 * The payment-type cases use PluginRun's setup action to replace the default bonus type, and the
 * API cases change one config key before the plug-in loads.
 */
using System.Linq;
using Get.Component.KioskExternalOperations.Handlers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Xunit;

namespace MELSAVEL.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_RegistersEverything_AndDisposeRemovesIt()
        {
            using var run = new PluginRun();

            Assert.NotNull(BrirariaRecipient.GetRegistered(CoreData.BrirariaServiceName));
            Assert.Equal(CoreData.PaymentSystemKey, Assert.Single(run.Host.PaymentSystems).PaymentSystemKey);
            Assert.Equal(new[] { "Настройки" }, run.Host.PluginButtons);
            Assert.Contains("Плагин запущен", run.Host.NotificationMessages);
            Assert.Empty(run.Host.ErrorMessages);
            Assert.True(run.Logged("settings"));

            // Disposing the plug-in while the run is still open lets the test see the service,
            // payment system and button removed.
            run.Plugin.Dispose();

            Assert.Null(BrirariaRecipient.GetRegistered(CoreData.BrirariaServiceName));
            Assert.Empty(run.Host.PaymentSystems);
            Assert.Empty(run.Host.PluginButtons);
        }

        [Theory]
        [InlineData("none", "Не удалось найти тип оплаты по ключу")]
        [InlineData("several", "Ошибка в выборе типа оплаты, активных типов оплат по текущему ключу найдено несколько.")]
        [InlineData("hidden", "Некорректно заполнены настройки типа оплаты")]
        public void Start_WithoutOneUsablePaymentType_ShowsWhyAndLogsActiveTypes(string kind, string message)
        {
            // A disabled type with the key is always added, so only the enabled ones count: none,
            // two visible, or one hidden.
            using var run = new PluginRun(r =>
            {
                if (kind == "several")
                    r.Host.AddPaymentType("Bonuses 2", CoreData.PaymentSystemKey);
                if (kind != "none")
                    r.Host.AddPaymentType("Bonuses", CoreData.PaymentSystemKey, isHidden: kind == "hidden");
                r.Host.AddPaymentType("Disabled bonuses", CoreData.PaymentSystemKey, isEnabled: false);
            });

            Assert.Contains(message, run.Host.ErrorMessages);
            // Active types are logged as "Name - Id"; Cash has no bonus key but still appears.
            Assert.True(run.Logged($"Cash - {run.Cash.Id}"));
        }

        [Theory]
        [InlineData(CoreData.PasswordParamName, "wrong-key", "Не удалось получить данные об организации")]
        [InlineData(CoreData.UsernameParamName, "", "Некорректно заполнен ID-организациию. Ошибка: 'Username' is empty")]
        [InlineData(CoreData.PasswordParamName, " ", "Некорректно заполнен токен. Ошибка: 'Password' is empty")]
        public void Start_WithBadApiSettings_ShowsTheMatchingError(string parameter, string value, string message)
        {
            // Each bad setting yields exactly one error; a wrong key is refused by the server,
            // while an empty or blank username or password gets its own "is empty" message.
            using var run = new PluginRun(config: c => c[parameter] = value);

            Assert.Equal(new[] { message }, run.Host.ErrorMessages);
        }
    }
}
