/*
 * Keeps per-order CustomData as JSON in the front's custom data storage, under a key made of
 * CoreData.CustomDataKey, an underscore and the order id. Both write methods delete an existing
 * entry before writing the new one. TryGet reads back a single key, and Clear and GetAll act on
 * every key that contains CustomDataKey. Detailed log lines are written only when FullLog is
 * enabled in the settings helper.
 */
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Extensions;
using Newtonsoft.Json;
using Resto.Front.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using MELSAVEL.Data.DTO.Core;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Services
{
    /// <summary>
    /// Сервис работы с кастом датой
    /// </summary>
    internal class CustomDataService : ICustomDataService
    {
        /// <summary>
        /// Сервис лога
        /// </summary>
        private readonly ILogService _log;

        /// <summary>
        /// Хелпер плагина
        /// </summary>
        private readonly ISettingsHelper _settingsHelper;

        /// <summary>
        /// Tag that prefixes this class's log lines.
        /// </summary>
        private readonly string _source = nameof(CustomDataService);

        /// <summary>
        /// Конструктор CustomDataService
        /// </summary>
        /// <param name="log">Сервис лога</param>
        /// <param name="settingsHelper">Хелпер плагина</param>
        public CustomDataService(ILogService log, ISettingsHelper settingsHelper)
        {
            _log = log;
            _settingsHelper = settingsHelper;
        }

        /// <summary>
        /// Добавление или изменение кастом даты
        /// </summary>
        /// <param name="customData">Кастом дата</param>
        public void AddOrUpdate(CustomData customData)
        {
            // A null argument is ignored without any logging.
            if (customData == null)
                return;

            // An order id of 3f2a… yields the key "{CustomDataKey}_3f2a…", the same format that
            // TryGet and Remove build.
            var key = $"{CoreData.CustomDataKey}_{customData.OrderId}";
            // The ?? turns a missing entry into an empty string, so only an existing entry is
            // removed before the write.
            var value = PluginContext.Operations.TryGetCustomData(key) ?? string.Empty;
            if (!string.IsNullOrEmpty(value))
                PluginContext.Operations.TryRemoveCustomData(key);
            // The whole object is serialized, so the stored value fully replaces any earlier data
            // for the order.
            PluginContext.Operations.AddOrUpdateCustomData(key, JsonConvert.SerializeObject(customData));

            // The object is serialized a second time just for this log line.
            if (_settingsHelper.FullLog)
                _log.Info(_source,
                    $"CustomData successfully added to order #{customData.OrderNumber} ({customData.OrderId}). Current customData: {JsonConvert.SerializeObject(customData)}");
        }

        /// <summary>
        /// Попытка добавления кастом даты
        /// </summary>
        /// <param name="customData">Кастом дата</param>
        /// <returns>Добавлена ли кастом дата</returns>
        public bool TryAdd(CustomData customData)
        {
            // Returns false for null without touching storage.
            if (customData == null)
                return false;

            var key = $"{CoreData.CustomDataKey}_{customData.OrderId}";
            var value = PluginContext.Operations.TryGetCustomData(key) ?? string.Empty;
            if (!string.IsNullOrEmpty(value))
                PluginContext.Operations.TryRemoveCustomData(key);

            var json = JsonConvert.SerializeObject(customData);
            PluginContext.Operations.AddOrUpdateCustomData(key, json);

            if (_settingsHelper.FullLog)
                _log.Info(_source,
                    $"CustomData successfully added to order #{customData.OrderNumber} ({customData.OrderId}). Current customData: {JsonConvert.SerializeObject(customData)}");

            // Success is judged by reading the key back: the method returns true when a non-empty
            // value is stored after the write.
            return !string.IsNullOrEmpty(PluginContext.Operations.TryGetCustomData(key));
        }

        /// <summary>
        /// Попытка получения кастом даты
        /// </summary>
        /// <param name="id">ID заказа</param>
        /// <param name="customData">Кастом дата</param>
        /// <returns>Есть ли кастом дата</returns>
        public bool TryGet(Guid id, out CustomData customData)
        {
            var key = $"{CoreData.CustomDataKey}_{id}";
            var value = PluginContext.Operations.TryGetCustomData(key);

            // A missing or empty entry gives a null customData and a false result, and a stored
            // JSON "null" deserializes to null with the same result.
            customData = !string.IsNullOrEmpty(value)
                ? JsonConvert.DeserializeObject<CustomData>(value)
                : null;

            return customData != null;
        }

        /// <summary>
        /// Удаление кастом даты
        /// </summary>
        /// <param name="id">ID заказа</param>
        public void Remove(Guid id)
        {
            // The removal is attempted whether or not the key exists, and the log line is written
            // in either case.
            PluginContext.Operations.TryRemoveCustomData($"{CoreData.CustomDataKey}_{id}");

            if (_settingsHelper.FullLog)
                _log.Info(_source, $"Order with id {id} remove from DB.");
        }

        /// <summary>
        /// Очистка всех кастом дат
        /// </summary>
        public void Clear()
        {
            // Contains, rather than StartsWith, matches any key with CustomDataKey anywhere in it,
            // including keys written by other code.
            foreach (var orderData in PluginContext.Operations.GetAllCustomData().Where(d => d.Key.Contains(CoreData.CustomDataKey)))
                PluginContext.Operations.TryRemoveCustomData(orderData.Key);
        }

        /// <summary>
        /// Получить все кастом даты
        /// </summary>
        public List<CustomData> GetAll()
        {
            // Each matching entry is deserialized, so the list has one element per matching key,
            // in the order the storage enumerates them.
            return PluginContext.Operations.GetAllCustomData()
                .Where(d => d.Key.Contains(CoreData.CustomDataKey))
                .Select(item => JsonConvert.DeserializeObject<CustomData>(item.Value))
                .ToList();
        }
    }
}
