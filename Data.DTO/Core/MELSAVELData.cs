/*
 * Groups a login, password and URL into one set of connection settings.
 */
namespace Data.DTO.Core
{
    public class MELSAVELData
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public string Url { get; set; }
    }
}
