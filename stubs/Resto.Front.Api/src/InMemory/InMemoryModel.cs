// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.InMemory
{
    /// <summary>Answers input dialogs with the given answers in order; once they run out, dialogs are cancelled (null).</summary>
    public sealed class ScriptedViewManager : IViewManager
    {
        private readonly Queue<string> _answers;

        public ScriptedViewManager(params string[] answers)
        {
            _answers = new Queue<string>(answers ?? new string[0]);
        }

        /// <summary>The titles of the dialogs shown, in order.</summary>
        public List<string> Prompts { get; } = new List<string>();

        public string ShowInputDialog(string title, string initialValue)
        {
            Prompts.Add(title);
            return _answers.Count > 0 ? _answers.Dequeue() : null;
        }
    }

    internal sealed class User : IUser, ICredentials
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Pin { get; set; }
        IUser ICredentials.User => this;
    }

    internal sealed class Device : ITerminal, ITerminalSettings, IPointOfSale, IReceiptPrinter
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public CultureInfo Culture { get; set; }
    }

    internal sealed class PaymentDataContext : IPaymentDataContext
    {
    }

    internal sealed class PaymentType : IPaymentType
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsHidden { get; set; }
        public string PaymentSystemKey { get; set; }
    }

    internal sealed class PaymentItem : IPaymentItem
    {
        public Guid Id { get; } = Guid.NewGuid();
        public decimal Sum { get; set; }
        public IPaymentType Type { get; set; }
        public PaymentStatus Status { get; set; }
        public bool IsProcessedExternally { get; set; }
    }

    internal sealed class Product : IProduct
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
    }

    internal sealed class ProductGroup : IProductGroup
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public ProductGroup Parent { get; set; }
        public List<ProductGroup> Groups { get; } = new List<ProductGroup>();
        public List<Product> Products { get; } = new List<Product>();
        public IReadOnlyList<IProductGroup> GetChildGroups() => Groups.ToArray();
        public IReadOnlyList<IProduct> GetChildProducts() => Products.ToArray();
        public IProductGroup TryGetParent() => Parent;
    }

    internal sealed class Line : IOrderModifierItem, IOrderCompoundItemComponent
    {
        public IProduct Product { get; set; }
        public decimal ResultSum { get; set; }
        public IReadOnlyList<IOrderModifierItem> Modifiers { get; set; } = new IOrderModifierItem[0];
        public decimal TotalSum => ResultSum + Modifiers.Sum(m => m.ResultSum);

        public static Line Of((IProduct product, decimal sum) line, IEnumerable<(IProduct product, decimal sum)> modifiers = null)
        {
            return new Line { Product = line.product ?? throw new ArgumentNullException(nameof(line)), ResultSum = line.sum, Modifiers = List(modifiers) };
        }

        public static IOrderModifierItem[] List(IEnumerable<(IProduct product, decimal sum)> modifiers)
        {
            return modifiers?.Select(m => (IOrderModifierItem)Of(m)).ToArray() ?? new IOrderModifierItem[0];
        }
    }

    internal abstract class OrderItem : IOrderRootItem
    {
        public Guid Id { get; } = Guid.NewGuid();
        public bool Deleted { get; set; }
        public abstract decimal TotalSum { get; }
    }

    internal sealed class ProductItem : OrderItem, IOrderProductItem
    {
        public Line Line { get; set; }
        public IProduct Product => Line.Product;
        public decimal ResultSum => Line.ResultSum;
        public IReadOnlyList<IOrderModifierItem> AssignedModifiers => Line.Modifiers;
        public override decimal TotalSum => Line.TotalSum;
    }

    internal sealed class CompoundItem : OrderItem, IOrderCompoundItem
    {
        public Line Primary { get; set; }
        public Line Secondary { get; set; }
        public IOrderCompoundItemComponent PrimaryComponent => Primary;
        public IOrderCompoundItemComponent SecondaryComponent => Secondary;
        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; set; }
        public override decimal TotalSum => Primary.TotalSum + (Secondary?.TotalSum ?? 0m) + CommonModifiers.Sum(m => m.ResultSum);
    }

    /// <summary>A live order: the same object always shows the current state; lists are snapshots taken on each read.</summary>
    internal sealed class Order : IOrder
    {
        public List<OrderItem> ItemList { get; } = new List<OrderItem>();
        public List<PaymentItem> PaymentList { get; } = new List<PaymentItem>();
        public Guid Id { get; } = Guid.NewGuid();
        public int Number { get; set; }
        public OrderStatus Status { get; set; }
        public decimal ResultSum => ItemList.Where(i => !i.Deleted).Sum(i => i.TotalSum);
        public IReadOnlyList<IOrderRootItem> Items => ItemList.ToArray();
        public IReadOnlyList<IPaymentItem> Payments => PaymentList.ToArray();
        public IUser Cashier { get; set; }
        public Guid LastChangedTerminalId { get; set; }
    }
}
