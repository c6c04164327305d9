// Stand-in for the MELSAVEL loyalty web service: the in-memory state, seeded from a JSON data file.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MelsavelServer
{
    public class LoyaltyCompany
    {
        public string Name { get; set; }
        public string Login { get; set; }
        public string ApiKey { get; set; }
        public decimal MaxPointsShare { get; set; }
        public decimal CashbackRate { get; set; }
    }

    public class LoyaltyCustomer
    {
        public Guid Uid { get; set; }
        public string Code { get; set; }
        public string Phone { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public decimal Points { get; set; }
        public decimal DiscountRate { get; set; }
        public bool Blocked { get; set; }
    }

    public class LoyaltyOperation
    {
        public long Id { get; set; }
        public Guid CustomerUid { get; set; }
        public string ReceiptNumber { get; set; }
        public decimal Total { get; set; }
        public decimal Points { get; set; }
        public decimal Cashback { get; set; }
        public bool Refunded { get; set; }
    }

    public class LoyaltyState
    {
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        public LoyaltyCompany Company { get; set; } = new LoyaltyCompany();
        public List<LoyaltyCustomer> Customers { get; set; } = new List<LoyaltyCustomer>();
        public List<LoyaltyOperation> Operations { get; set; } = new List<LoyaltyOperation>();

        /// <summary>Codes used up by an exchange: they never find anyone again.</summary>
        public HashSet<string> UsedCodes { get; set; } = new HashSet<string>();

        /// <summary>Every read or change of the state by the server happens under this lock.</summary>
        [JsonIgnore]
        public object SyncRoot { get; } = new object();

        public static LoyaltyState Load(string path)
        {
            var state = JsonSerializer.Deserialize<LoyaltyState>(File.ReadAllText(path), JsonOptions);
            if (state == null || state.Company == null)
            {
                throw new InvalidDataException($"No company in '{path}'.");
            }
            state.Customers ??= new List<LoyaltyCustomer>();
            state.Operations ??= new List<LoyaltyOperation>();
            state.UsedCodes ??= new HashSet<string>();
            return state;
        }
    }
}
