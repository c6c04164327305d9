using System;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services
{
    public interface ICustomDataService
    {
        void AddOrUpdate(global::MELSAVEL.Data.DTO.Core.CustomData customData);

        bool TryGet(Guid id, out global::MELSAVEL.Data.DTO.Core.CustomData customData);

        void Remove(Guid id);
    }
}
