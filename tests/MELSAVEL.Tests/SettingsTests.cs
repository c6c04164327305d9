/*
 * Tests the plug-in's config handling: defaults written on first start, values read back through
 * ISettingsHelper, and the PIN-protected settings button that edits and saves the file. The button
 * is driven by a ScriptedViewManager that answers each prompt in order with the given strings, and
 * results are checked in the file, the host's error and notification lists, and the log. Each test
 * builds its own PluginRun and disposes it before the next, since all runs share one config file.
 */
using System;
using System.IO;
using System.Linq;
using Get.Component.KioskExternalOperations.Handlers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Newtonsoft.Json.Linq;
using Resto.Front.Api.InMemory;
using Xunit;

namespace MELSAVEL.Tests
{
    /// <summary>
    /// The config file, the settings button behind the PIN, and what a saved change sets off.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Re-reads the file on each call, so it always shows what the plug-in last saved.
        /// </summary>
        private static JObject ConfigFile() => JObject.Parse(File.ReadAllText(PluginRun.ConfigFile));

        /// <summary>
        /// Counts log lines containing this text; comparing the count before and after a button
        /// press shows how many were added in between.
        /// </summary>
        private static int SettingsRequests(PluginRun run) => run.Host.LogLines.Count(l => l.Message.Contains("settings'"));

        /// <summary>
        /// The returned manager exposes Prompts, letting a test check how many answers were
        /// actually consumed.
        /// </summary>
        private static ScriptedViewManager Press(PluginRun run, params string[] answers)
        {
            var viewManager = new ScriptedViewManager(answers);
            run.Host.PressPluginButton("Настройки", viewManager);
            return viewManager;
        }

        [Fact]
        public void FirstStart_WritesTheDefaults_AndTheFileIsWhatSettingsRead()
        {
            // With no file the plug-in writes its defaults, whose empty username also raises the
            // empty-organisation-ID error.
            using (var first = new PluginRun(writeConfig: false))
            {
                var written = ConfigFile();
                Assert.Equal(CoreData.DefaultPin, (string)written[CoreData.PinParamName]);
                Assert.Equal(CoreData.DefaultBaseUrl, (string)written[CoreData.BaseUrlParamName]);
                Assert.Equal("False", (string)written[CoreData.FullLogParamName]);
                Assert.Empty((JArray)written[CoreData.SkipProductsGroupsParamName]);
                Assert.Contains(first.Host.ErrorMessages, m => m.StartsWith("Некорректно заполнен ID-организациию"));
            }

            // A second run with FullLog set to "True" proves the helper reads the file: the URL,
            // credentials, flag and skipped group all come back.
            using var run = new PluginRun(config: c => c[CoreData.FullLogParamName] = "True");
            var settings = ServiceFactory.GetService<ISettingsHelper>();
            Assert.Equal(run.Url, settings.BaseUrl);
            Assert.Equal("company-1", settings.OrgId);
            Assert.Equal("secret-key", settings.Token);
            Assert.True(settings.FullLog);
            Assert.Equal(new[] { run.Drinks.Id }, settings.SkipProductsGroups);
        }

        [Fact]
        public void SettingsButton_WithAWrongPin_ShowsIncorrectPinAndChangesNothing()
        {
            using var run = new PluginRun();
            var before = File.ReadAllText(PluginRun.ConfigFile);

            // The second answer is a valid PIN, but only one prompt is shown, so a wrong PIN ends
            // the press without asking again.
            var viewManager = Press(run, "0000", "1234");

            Assert.Equal(new[] { "Некорректный PIN" }, run.Host.ErrorMessages);
            Assert.Single(viewManager.Prompts);
            Assert.Equal(before, File.ReadAllText(PluginRun.ConfigFile));
        }

        [Fact]
        public void SettingsButton_SavesTheEdit_LogsEachChange_AndRechecksTheApiOnce()
        {
            using var run = new PluginRun();
            // Changing the server's credentials first makes the new login and key typed in below
            // the ones the API accepts.
            run.State.Company.Login = "company-2";
            run.State.Company.ApiKey = "new-key";
            var requests = SettingsRequests(run);

            // Answers in prompt order: the PIN twice, "Yes", then URL, login, key and the skipped
            // group id.
            Press(run, "1234", "1234", "Yes", run.Url, "company-2", "new-key", run.Drinks.Id.ToString());

            Assert.True(run.Logged($"Drinks - {run.Drinks.Id}"));
            var saved = ConfigFile();
            Assert.Equal("True", (string)saved[CoreData.FullLogParamName]);
            Assert.Equal("company-2", (string)saved[CoreData.UsernameParamName]);
            Assert.Equal("new-key", (string)saved[CoreData.PasswordParamName]);
            // Three values differ from the file: FullLog (False to True), username and password;
            // the URL and skipped group are typed unchanged, so three warnings.
            Assert.Equal(3, run.Host.LogLines.Count(l => l.Level == "Warn" && l.Message.Contains("Update parameter")));
            // Saving triggers exactly one new settings request.
            Assert.Equal(requests + 1, SettingsRequests(run));
            Assert.Contains("Настройки обновлены.", run.Host.NotificationMessages);
            Assert.Empty(run.Host.ErrorMessages);
        }

        [Fact]
        public void SettingsButton_WhenTheEditFails_ShowsErrorOpenOrEditPluginSettings()
        {
            using var run = new PluginRun();

            // "Maybe" is not a yes/no answer, so the edit fails and the file keeps FullLog
            // "False".
            Press(run, "1234", "1234", "Maybe");

            Assert.Equal(new[] { "Ошибка при открытии/редактировании настроек" }, run.Host.ErrorMessages);
            Assert.Equal("False", (string)ConfigFile()[CoreData.FullLogParamName]);
        }

        [Fact]
        public void AnInvalidBaseUrl_AtStartOrEdited_ShowsIncorrectBaseUrlSetDefault_AndPutsTheDefaultBack()
        {
            // An empty URL does not stop start-up: registration, the payment system, the button
            // and the start notification all still happen, with the URL error shown first.
            using (var start = new PluginRun(config: c => c[CoreData.BaseUrlParamName] = ""))
            {
                Assert.NotNull(BrirariaRecipient.GetRegistered(CoreData.BrirariaServiceName));
                Assert.Single(start.Host.PaymentSystems);
                Assert.Equal(new[] { "Настройки" }, start.Host.PluginButtons);
                Assert.Contains("Плагин запущен", start.Host.NotificationMessages);
                Assert.Equal("Указан неверный URL, установлен URL по-умолчанию", start.Host.ErrorMessages.First());
                Assert.Equal(CoreData.DefaultBaseUrl, (string)ConfigFile()[CoreData.BaseUrlParamName]);
            }

            using var run = new PluginRun();

            // The same rule holds for an edit: "not a url" is replaced by the default both in the
            // file and in the helper.
            Press(run, "1234", "1234", "No", "not a url", "company-1", "secret-key", run.Drinks.Id.ToString());

            Assert.Equal("Указан неверный URL, установлен URL по-умолчанию", run.Host.ErrorMessages.First());
            Assert.Equal(CoreData.DefaultBaseUrl, (string)ConfigFile()[CoreData.BaseUrlParamName]);
            Assert.Equal(CoreData.DefaultBaseUrl, ServiceFactory.GetService<ISettingsHelper>().BaseUrl);
        }
    }
}
