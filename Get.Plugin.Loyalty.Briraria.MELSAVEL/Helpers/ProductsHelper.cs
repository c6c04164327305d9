/*
 * Returns parentless product groups that have at least one child group or product. The ignorable
 * group walk starts from these groups.
 */
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Resto.Front.Api.Data.Assortment;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers
{
    internal class ProductsHelper : IProductsHelper
    {
        public List<IProductGroup> GetNonEmptyRootGroups()
        {
            // A root group with no children is left out.
            return PluginContext.Operations.GetProductGroups().
                Where(x => (x.GetChildGroups().Count > 0 || x.GetChildProducts().Count > 0) &&
                            x.TryGetParent() == null).
                ToList();
        }
    }
}
