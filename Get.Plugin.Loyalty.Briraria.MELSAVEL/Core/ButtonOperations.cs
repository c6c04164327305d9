/*
 * Adds a settings button to the host's plug-in menu and guards it with a PIN. A press asks for the
 * PIN and compares it with ConfigService's Pin. On a match it logs the product groups and opens
 * the settings editor. A wrong PIN shows an error, a null answer ends silently, and any exception
 * is logged and shown through ExceptionHandler.
 */
using System;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Exceptions;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Services;
using Resto.Front.Api;
using Resto.Front.Api.UI;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Core
{
    /// <summary>
    /// Кнопка настроек в меню плагинов: после PIN логирует группы товаров и открывает редактор настроек
    /// </summary>
    internal class ButtonOperations : IDisposable
    {
        private readonly IDisposable _button;

        public ButtonOperations()
        {
            // Kept only so Dispose can release the handle that the menu call returns.
            _button = PluginContext.Operations.AddButtonToPluginsMenu(Resources.SettingsButtonName, OnSettingsButtonPressed);
        }

        private void OnSettingsButtonPressed(IViewManager viewManager)
        {
            try
            {
                // Needs the concrete ConfigService for Pin and ConfigManager; if the cast fails,
                // the catch below reports it.
                var configService = (ConfigService)ServiceFactory.GetService<IConfigService>();

                var pin = viewManager.ShowInputDialog(Resources.SettingsButtonName, string.Empty);
                if (pin == null)
                    return;

                // The comparison is ordinal and exact, so case and surrounding spaces count.
                if (pin != configService.Pin.Value)
                {
                    PluginContext.Operations.AddErrorMessage(Resources.IncorrectPin, CoreData.InstanceFullName);
                    return;
                }

                // The group ids are logged so they can be copied into the skipped groups setting.
                ServiceFactory.GetService<IIikoHelper>().LogGroupsInfo();
                configService.ConfigManager.ShowSettingsEditor(viewManager);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(nameof(ButtonOperations), ex, Resources.ErrorOpenOrEditPluginSettings);
            }
        }

        public void Dispose()
        {
            _button.Dispose();
        }
    }
}
