/*
 * One parameterless call that gives a List of IProductGroup.
 */
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    public interface IProductsHelper
    {
        List<IProductGroup> GetNonEmptyRootGroups();
    }
}
