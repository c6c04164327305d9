// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;
using System.Collections.Generic;
using Get.Component.KioskExternalOperations.Enums;
using Get.Component.KioskExternalOperations.Models.Common.DTOs;

namespace Get.Component.KioskExternalOperations.Models.Common
{
    /// <summary>
    /// A kiosk request about one order.
    /// </summary>
    public abstract class KioskOrderRequest
    {
        public Guid OrderId { get; set; }
    }

    /// <summary>
    /// A kiosk request naming a guest by an identifier.
    /// </summary>
    public abstract class KioskGuestRequest : KioskOrderRequest
    {
        public string Identifier { get; set; }
        public IdentifierType IdentifierType { get; set; }
    }

    /// <summary>
    /// A reply to the kiosk, with messages to show.
    /// </summary>
    public abstract class KioskResponse
    {
        public List<Message> Messages { get; set; } = new List<Message>();
    }
}

namespace Get.Component.KioskExternalOperations.Models.Common.DTOs
{
    public class Message
    {
        public MessageType Type { get; set; }
        public string Text { get; set; }
    }

    public class AdditionalInfo
    {
        public Guid OrderId { get; set; }
    }

    public class AdditionalInfoViewModel
    {
        public string Title { get; set; }
        public string Value { get; set; }
    }
}

namespace Get.Component.KioskExternalOperations.Models.Common.Requests
{
    public class InitializeExternalPluginRequest
    {
        public Version KioskPluginVersion { get; set; }
        public Version MinimalSupportedKioskPluginVersion { get; set; }
    }
}

namespace Get.Component.KioskExternalOperations.Models.Common.Responses
{
    public class InitializeExternalPluginResponse
    {
        public bool Compatible { get; set; }
        public string ExternalPluginVersion { get; set; }
    }
}
