/*
 * Cuts a decimal to a fixed number of places without rounding.
 */
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using System;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers
{
    public class MathHelper : IMathHelper
    {
        public decimal Truncate(decimal number, int decimalDigits)
        {
            var powNumber = 1;

            for (var i = 1; i <= decimalDigits; i++)
            {
                powNumber *= 10;
            }

            // For example, 12.349 with two places gives 1234.9, then 1234, then 12.34. Negative
            // numbers move toward zero.
            return Math.Truncate(number * powNumber) / powNumber;
        }
    }
}
