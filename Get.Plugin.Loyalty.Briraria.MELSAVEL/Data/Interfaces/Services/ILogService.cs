using Resto.Front.Api;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services
{
    /// <summary>
    /// Лог плагина: тот же ILog хоста
    /// </summary>
    public interface ILogService : ILog
    {
    }
}
