// Stand-in for the maker's component (Get.Component): written from this project's own calls.
namespace Get.Component.KioskExternalOperations.Enums
{
    /// <summary>
    /// What kind of guest identifier a kiosk sends.
    /// </summary>
    public enum IdentifierType
    {
        Phone,
        Code,
        Card,
        Email
    }

    /// <summary>
    /// How a message returned to the kiosk is shown.
    /// </summary>
    public enum MessageType
    {
        Info,
        Warning,
        Error
    }
}
