/*
 * Lists the two ways a client can be looked up: by code or by phone number.
 */
namespace Data.DTO.Enums
{
    public enum ClientSearch
    {
        ByCode,
        ByPhoneNumber
    }
}
