/*
 * TransactionHelper calls TryGet with an order's Id and throws when it returns false.
 */
using System;
using MELSAVEL.Data.DTO.Core;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services
{
    public interface ICustomDataService
    {
        void AddOrUpdate(CustomData customData);

        bool TryGet(Guid id, out CustomData customData);

        void Remove(Guid id);
    }
}
