/*
 * Pairs a lookup mode with the value to search for, so a client is found either by code or by
 * phone number.
 */
using Data.DTO.Enums;

namespace Data.DTO.BonusSystemService
{
    public class ClientSearchData
    {
        public ClientSearchData(ClientSearch searchType, string searchValue)
        {
            SearchType = searchType;
            SearchValue = searchValue;
        }

        public ClientSearch SearchType { get; set; }

        public string SearchValue { get; set; }
    }
}
