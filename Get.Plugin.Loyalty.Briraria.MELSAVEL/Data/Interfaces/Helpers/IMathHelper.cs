/*
 * One method: a decimal and a digit count in, a decimal out.
 */
namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    public interface IMathHelper
    {
        decimal Truncate(decimal number, int decimalDigits);
    }
}
