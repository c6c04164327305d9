// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Get.Component.KioskExternalOperations.Models.Loyalty;

namespace Get.Component.KioskExternalOperations.Handlers
{
    /// <summary>
    /// Where loyalty components register under a service name, and where a kiosk finds them.
    /// </summary>
    public static class BrirariaRecipient
    {
        private static readonly ConcurrentDictionary<string, LoyaltyExternalOperations> Registered =
            new ConcurrentDictionary<string, LoyaltyExternalOperations>(StringComparer.Ordinal);

        /// <summary>
        /// Registers the component; disposing the returned handle removes it (only the first dispose counts).
        /// </summary>
        public static IDisposable RegisterBrirariaLoyaltyComponent(string serviceName, LoyaltyExternalOperations operations)
        {
            if (string.IsNullOrWhiteSpace(serviceName))
            {
                throw new ArgumentException("A service name is required.", nameof(serviceName));
            }
            if (operations == null)
            {
                throw new ArgumentNullException(nameof(operations));
            }
            if (!Registered.TryAdd(serviceName, operations))
            {
                throw new InvalidOperationException($"A loyalty component is already registered as \"{serviceName}\".");
            }
            return new Registration(serviceName, operations);
        }

        /// <summary>
        /// The component registered under the name, or null when there is none.
        /// </summary>
        public static LoyaltyExternalOperations GetRegistered(string serviceName)
        {
            if (serviceName == null)
            {
                return null;
            }
            return Registered.TryGetValue(serviceName, out var operations) ? operations : null;
        }

        private sealed class Registration : IDisposable
        {
            private readonly string _serviceName;
            private readonly LoyaltyExternalOperations _operations;
            private int _disposed;

            public Registration(string serviceName, LoyaltyExternalOperations operations)
            {
                _serviceName = serviceName;
                _operations = operations;
            }

            public void Dispose()
            {
                if (Interlocked.Exchange(ref _disposed, 1) == 0)
                {
                    // Removes the entry only while it still belongs to this registration.
                    Registered.TryRemove(new KeyValuePair<string, LoyaltyExternalOperations>(_serviceName, _operations));
                }
            }
        }
    }
}
