// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.Data.Common
{
    /// <summary>Tells that an entity changed; Entity shows its current state.</summary>
    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface IUser
    {
        Guid Id { get; }
        string Name { get; }
    }

    /// <summary>Proof that a user signed in; changes made with it are made on that user's behalf.</summary>
    public interface ICredentials
    {
        IUser User { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface ITerminalSettings
    {
        CultureInfo Culture { get; }
    }

    public interface IPointOfSale
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IReceiptPrinter
    {
        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IProductGroup
    {
        Guid Id { get; }
        string Name { get; }
        IReadOnlyList<IProductGroup> GetChildGroups();
        IReadOnlyList<IProduct> GetChildProducts();

        /// <summary>Null for a root group.</summary>
        IProductGroup TryGetParent();
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public enum PaymentStatus
    {
        New,
        Processed,
        Returned
    }

    public interface IPaymentType
    {
        Guid Id { get; }
        string Name { get; }
        bool IsEnabled { get; }
        bool IsHidden { get; }

        /// <summary>The key of the payment system that pays this type; null for the host's own types.</summary>
        string PaymentSystemKey { get; }
    }

    public interface IPaymentItem
    {
        Guid Id { get; }
        decimal Sum { get; }
        IPaymentType Type { get; }
        PaymentStatus Status { get; }
        bool IsProcessedExternally { get; }
    }

    /// <summary>The context of one payment operation, handed to a payment system by the host.</summary>
    public interface IPaymentDataContext
    {
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted
    }

    public interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; }

        /// <summary>The sum of the non-deleted items, modifiers included.</summary>
        decimal ResultSum { get; }

        /// <summary>All items, deleted ones included (marked Deleted).</summary>
        IReadOnlyList<IOrderRootItem> Items { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        IUser Cashier { get; }
        Guid LastChangedTerminalId { get; }
    }

    public interface IOrderRootItem
    {
        Guid Id { get; }
        bool Deleted { get; }
    }

    public interface IOrderModifierItem
    {
        IProduct Product { get; }
        decimal ResultSum { get; }
    }

    /// <summary>ResultSum is the product's own sum, modifiers excluded.</summary>
    public interface IOrderProductItem : IOrderRootItem
    {
        IProduct Product { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
    }

    /// <summary>ResultSum is the component's own sum, modifiers excluded.</summary>
    public interface IOrderCompoundItemComponent
    {
        IProduct Product { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
    }

    public interface IOrderCompoundItem : IOrderRootItem
    {
        IOrderCompoundItemComponent PrimaryComponent { get; }

        /// <summary>Null when the item has one component.</summary>
        IOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
    }
}
