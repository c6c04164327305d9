using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers
{
    /// <summary>
    /// Хелпер по работе с товарными группами, товары которых игнорируются при выполнении различных действий и проверок
    /// </summary>
    public class IgnorableProductGroupHelper : IIgnorableProductGroupHelper
    {
        /// <summary>
        /// Static lists, so every instance shares them. Each FillIgnorableEntities call rebuilds
        /// them for all instances.
        /// </summary>
        private static readonly List<Guid> _ignorableGroupsIds = new List<Guid>();

        private static readonly List<Guid> _ignorableProductIds = new List<Guid>();

        private readonly ISettingsHelper _settingsHelper;
        private readonly IProductsHelper _productsHelper;
        private readonly IMathHelper _mathHelper;

        /// <summary>
        /// Добавление в список игнорируемых групп, группы товаров,
        /// на которые не распространяется действия программ лояльности
        /// </summary>
        public IgnorableProductGroupHelper()
        {
            _productsHelper = ServiceFactory.GetService<IProductsHelper>();
            _settingsHelper = ServiceFactory.GetService<ISettingsHelper>();
            _mathHelper = ServiceFactory.GetService<IMathHelper>();

            FillIgnorableEntities();
        }

        #region Public methods

        /// <summary>
        /// Метод для заполнения групп-товаров, игнорируемых при выполнении различных действий
        /// </summary>
        public void FillIgnorableEntities()
        {
            // Clears first so that groups removed from the settings stop being ignored.
            _ignorableGroupsIds.Clear();
            _ignorableProductIds.Clear();

            // Breadth-first walk from the non-empty root groups down through every descendant
            // group.
            var productGroups = _productsHelper.GetNonEmptyRootGroups();

            var allGroups = new Queue<IProductGroup>();

            foreach (var group in productGroups)
            {
                allGroups.Enqueue(group);
            }

            while (allGroups.Count > 0)
            {
                var group = allGroups.Dequeue();

                foreach (var childGroup in group.GetChildGroups())
                {
                    allGroups.Enqueue(childGroup);
                }

                // Only groups listed in the settings are marked. Their child groups are not marked
                // unless they are listed themselves. Only products directly inside a listed group
                // are collected.
                if (_settingsHelper.SkipProductsGroups.Any(x => x == group.Id))
                {
                    _ignorableGroupsIds.Add(group.Id);

                    _ignorableProductIds.AddRange(group.GetChildProducts().Select(x => x.Id));
                }
            }
        }

        public bool IsIgnorableProductsSumValid(IOrder order)
        {
            // Strict comparison. An order made up entirely of ignorable items is reported as not
            // valid.
            return GetIgnorableProductsSum(order.Id) < order.ResultSum;
        }

        public decimal GetIgnorableProductsSum(Guid orderId)
        {
            var order = PluginContext.Operations.GetOrderById(orderId);

            var sum = decimal.Zero;

            // Deleted order lines are left out of the sum.
            foreach (var item in order.Items.Where(x => !x.Deleted).ToList())
            {
                if (TryGetIgnorableItemSum(item, out var itemSum))
                {
                    sum += itemSum;
                }
            }

            // Truncated to 2 decimals rather than rounded. Example: 10.129 becomes 10.12.
            return _mathHelper.Truncate(sum, 2);
        }

        public bool IsGroupIgnorable(IProductGroup group)
        {
            return _ignorableGroupsIds.Contains(group.Id);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Возвращает сумму игнорируемого товара. Метод предназначен для получения цены товаров из игнорируемых групп.
        /// </summary>
        /// <param name="item">Товар в заказе</param>
        /// <param name="sum">Сумма товара</param>
        /// <returns>Флаг, указывающий что сумма товара игнорируемая</returns>
        private bool TryGetIgnorableItemSum(IOrderRootItem item, out decimal sum)
        {
            // The sum is computed for every item. The caller adds it only when the item is
            // ignorable.
            sum = GetItemSum(item);

            return IsIgnorableItem(item);
        }

        /// <summary>
        /// Является ли товар, находящийся в чеке, игнорируемым.
        /// Могут быть случаи, когда в игнорируемой группе находится сложный товар.
        /// В таком случае необходимо проверить не только его, но и его составляющие + модификаторы (общие и у составляющих).
        /// </summary>
        /// <param name="item">Товар в заказе</param>
        /// <returns>Флаг, указывающий что товар игнорируемый</returns>
        private bool IsIgnorableItem(IOrderRootItem item)
        {
            // An item counts as ignorable if its product or any one of its modifiers is ignorable.
            // For a compound item, either component or any of its modifiers is enough.
            switch (item)
            {
                // Обычный товар и у него модификаторы
                case IOrderProductItem product:
                    {
                        var assignedModifiers =
                            product
                                .AssignedModifiers
                                .Count(x => IsIgnorableProduct(x.Product));

                        // Если модификатор или товар находятся в игнорируемой группе, возвращаем, что товар игнорируем
                        return
                            IsIgnorableProduct(product.Product) ||
                            assignedModifiers > 0;
                    }
                // Сложный товар и у него модификаторы
                case IOrderCompoundItem compoundProduct:
                    {
                        var commonModifiersCount =
                            compoundProduct
                                .CommonModifiers
                                .Count(x => IsIgnorableProduct(x.Product));

                        // This is null when the component or its modifier list is missing. A null
                        // count compared with "> 0" gives false.
                        var primaryComponentProductModifiersCount =
                            compoundProduct
                                .PrimaryComponent
                                ?.Modifiers
                                ?.Count(x => IsIgnorableProduct(x.Product));

                        var secondaryComponentProductModifiersCount =
                            compoundProduct
                                .SecondaryComponent
                                ?.Modifiers
                                ?.Count(x => IsIgnorableProduct(x.Product));

                        // Если модификатор или товар находятся в игнорируемой группе, возвращаем, что товар игнорируем
                        return
                            (
                                IsIgnorableProduct(compoundProduct.PrimaryComponent?.Product) ||
                                primaryComponentProductModifiersCount > 0
                            ) ||
                            (
                                IsIgnorableProduct(compoundProduct.SecondaryComponent?.Product) ||
                                secondaryComponentProductModifiersCount > 0
                            ) ||
                            commonModifiersCount > 0;
                    }
                // Если товар не прошел каст, это не валидный тип товара
                default:
                    // Item types other than plain or compound products are never ignored.
                    return
                        false;
            }
        }

        /// <summary>
        /// Находится ли товар в игнорируемой группе
        /// </summary>
        /// <param name="product">Товар, который необходимо проверить</param>
        /// <returns>Флаг игнорируемого товара</returns>
        private bool IsIgnorableProduct(IProduct product)
        {
            // A null product, such as a missing component, is treated as not ignorable.
            return product != null && _ignorableProductIds.Contains(product.Id);
        }

        /// <summary>
        /// Получить сумму товара
        /// </summary>
        /// <param name="item">Товар в заказе</param>
        /// <returns></returns>
        private decimal GetItemSum(IOrderRootItem item)
        {
            // The whole line, including all of its modifiers, is counted. This includes modifiers
            // that are not ignorable themselves.
            switch (item)
            {
                // Обычный товар и у него модификаторы
                case IOrderProductItem product:
                    {
                        var assignedModifiersSum =
                            product
                                .AssignedModifiers
                                .Sum(x => x.ResultSum);

                        return
                            product.ResultSum +
                            assignedModifiersSum;
                    }
                // Сложный товар и у него модификаторы
                case IOrderCompoundItem compoundProduct:
                    {
                        var commonModifiersSum =
                            compoundProduct
                                .CommonModifiers
                                .Sum(x => x.ResultSum);

                        // If the component is missing, the nullable sum is null. GetValueOrDefault
                        // below then turns it into 0.
                        var primaryComponentProductModifiersSum =
                            (
                                compoundProduct
                                    .PrimaryComponent
                                    ?.ResultSum +
                                compoundProduct
                                    .PrimaryComponent
                                    ?.Modifiers
                                    ?.Sum(x => x.ResultSum)
                            );

                        var secondaryComponentProductModifiersSum =
                            (
                                compoundProduct
                                    .SecondaryComponent
                                    ?.ResultSum +
                                compoundProduct
                                    .SecondaryComponent
                                    ?.Modifiers
                                    ?.Sum(x => x.ResultSum)
                            );

                        return
                            primaryComponentProductModifiersSum.GetValueOrDefault() +
                            secondaryComponentProductModifiersSum.GetValueOrDefault() +
                            commonModifiersSum;
                    }
                // Если товар не прошел каст, вернется сумма 0
                default:
                    return decimal.Zero;
            }
        }
        #endregion
    }
}
