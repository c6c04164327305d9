// Stand-in for the MELSAVEL loyalty web service: Basic auth and the endpoints the plugin calls.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;

namespace MelsavelServer
{
    public static class MelsavelServerApp
    {
        public const string DefaultUrls = "http://127.0.0.1:5080";

        private class OperationBody
        {
            public string Code { get; set; }
            public string Phone { get; set; }
            public decimal Total { get; set; }
            public decimal SkipLoyaltyTotal { get; set; }
            public decimal Points { get; set; }
            public string ReceiptNumber { get; set; }
        }

        public static WebApplication Create(string[] args, LoyaltyState state = null)
        {
            var builder = WebApplication.CreateBuilder(args ?? Array.Empty<string>());
            var urls = builder.Configuration["urls"];
            if (string.IsNullOrWhiteSpace(urls))
            {
                urls = DefaultUrls;
            }
            foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !(uri.IsLoopback || IPAddress.TryParse(uri.Host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip)))
                {
                    throw new ArgumentException($"Only loopback addresses may be served, not '{url}'.");
                }
            }
            builder.WebHost.UseUrls(urls);
            state ??= LoyaltyState.Load(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "sample-data.json"));

            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                if (!IsAuthorized(context.Request, state))
                {
                    context.Response.Headers.WWWAuthenticate = "Basic realm=\"melsavel\"";
                    await Error(401, "unauthorized", "Wrong or missing Basic credentials.").ExecuteAsync(context);
                    return;
                }
                await next(context);
            });

            app.MapGet("/settings", () =>
            {
                lock (state.SyncRoot)
                {
                    var c = state.Company;
                    return Results.Json(new { name = c.Name, maxPointsShare = c.MaxPointsShare, cashbackRate = c.CashbackRate });
                }
            });

            app.MapGet("/customers/find", (HttpRequest request) =>
            {
                var q = request.Query;
                string code = q["code"], phone = q["phone"];
                var exchange = false;
                if (!TryAmount(q["total"], true, out var total) || !TryAmount(q["skipLoyaltyTotal"], false, out var skip)
                    || q.ContainsKey("exchangeCode") && !bool.TryParse(q["exchangeCode"], out exchange))
                {
                    return Error(400, "badRequest", "Bad total, skipLoyaltyTotal or exchangeCode.");
                }
                lock (state.SyncRoot)
                {
                    var error = Find(state, code, phone, out var customer);
                    if (error != null)
                    {
                        return error;
                    }
                    if (exchange && !string.IsNullOrEmpty(code))
                    {
                        state.UsedCodes.Add(customer.Code);
                        customer.Code = NewCode(state);
                    }
                    return Results.Json(new
                    {
                        code = customer.Code,
                        user = new
                        {
                            uid = customer.Uid,
                            displayName = customer.Name,
                            phone = customer.Phone,
                            email = customer.Email,
                            participant = new { points = customer.Points, discountRate = customer.DiscountRate }
                        },
                        purchase = new { maxPoints = MaxPoints(state, customer, total, skip) }
                    });
                }
            });

            app.MapPost("/operations", async (HttpRequest request) =>
            {
                OperationBody body;
                try
                {
                    body = await JsonSerializer.DeserializeAsync<OperationBody>(request.Body, LoyaltyState.JsonOptions);
                }
                catch (JsonException)
                {
                    body = null;
                }
                if (body == null || body.Total < 0 || body.SkipLoyaltyTotal < 0)
                {
                    return Error(400, "badRequest", "Bad TransactionRequest body.");
                }
                lock (state.SyncRoot)
                {
                    var error = Find(state, body.Code, body.Phone, out var customer);
                    if (error != null)
                    {
                        return error;
                    }
                    var maxPoints = MaxPoints(state, customer, body.Total, body.SkipLoyaltyTotal);
                    if (body.Points < 0 || body.Points > customer.Points || body.Points > maxPoints)
                    {
                        return Error(400, "invalidPoints", $"Points must be between 0 and {maxPoints} (balance {customer.Points}).");
                    }
                    var cashback = customer.DiscountRate == 0
                        ? Math.Floor(state.Company.CashbackRate * Math.Max(0, body.Total - body.SkipLoyaltyTotal - body.Points))
                        : 0m;
                    customer.Points += cashback - body.Points;
                    var operation = new LoyaltyOperation
                    {
                        Id = state.Operations.Count == 0 ? 1 : state.Operations.Max(o => o.Id) + 1,
                        CustomerUid = customer.Uid,
                        ReceiptNumber = body.ReceiptNumber,
                        Total = body.Total,
                        Points = body.Points,
                        Cashback = cashback
                    };
                    state.Operations.Add(operation);
                    return Results.Json(new { id = operation.Id, points = operation.Points, cashback = operation.Cashback });
                }
            });

            app.MapPost("/operations/{id:long}/refund", (long id) =>
            {
                lock (state.SyncRoot)
                {
                    var operation = state.Operations.FirstOrDefault(o => o.Id == id);
                    if (operation == null)
                    {
                        return Error(404, "notFound", $"No operation {id}.");
                    }
                    if (operation.Refunded)
                    {
                        return Error(400, "alreadyRefunded", $"Operation {id} is already refunded.");
                    }
                    var customer = state.Customers.FirstOrDefault(c => c.Uid == operation.CustomerUid);
                    if (customer != null)
                    {
                        customer.Points += operation.Points - operation.Cashback;
                    }
                    operation.Refunded = true;
                    return Results.Json(new { id, refunded = true });
                }
            });

            app.MapFallback(() => Error(404, "notFound", "No such endpoint."));
            return app;
        }

        private static IResult Error(int status, string errorCode, string message)
        {
            return Results.Json(new { errorCode, message }, statusCode: status);
        }

        private static bool IsAuthorized(HttpRequest request, LoyaltyState state)
        {
            string header = request.Headers.Authorization;
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            try
            {
                var pair = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                lock (state.SyncRoot)
                {
                    return pair == state.Company.Login + ":" + state.Company.ApiKey;
                }
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static bool TryAmount(string text, bool required, out decimal value)
        {
            value = 0;
            if (string.IsNullOrEmpty(text))
            {
                return !required;
            }
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) && value >= 0;
        }

        // By code, or else by phone digits; returns an error result when not usable.
        private static IResult Find(LoyaltyState state, string code, string phone, out LoyaltyCustomer customer)
        {
            customer = null;
            if (!string.IsNullOrEmpty(code))
            {
                customer = state.UsedCodes.Contains(code) ? null : state.Customers.FirstOrDefault(c => c.Code == code);
            }
            else if (!string.IsNullOrWhiteSpace(phone) && Digits(phone).Length > 0)
            {
                customer = state.Customers.FirstOrDefault(c => Digits(c.Phone) == Digits(phone));
            }
            else
            {
                return Error(400, "badRequest", "code or phone is required.");
            }
            if (customer == null)
            {
                return Error(404, "notFound", "No customer with this code or phone.");
            }
            return customer.Blocked ? Error(400, "participantIsBlocked", "The customer is blocked.") : null;
        }

        private static decimal MaxPoints(LoyaltyState state, LoyaltyCustomer customer, decimal total, decimal skip)
        {
            return Math.Floor(Math.Max(0, Math.Min(customer.Points, state.Company.MaxPointsShare * Math.Max(0, total - skip))));
        }

        private static string Digits(string text)
        {
            return new string((text ?? "").Where(char.IsDigit).ToArray());
        }

        private static string NewCode(LoyaltyState state)
        {
            while (true)
            {
                var length = Random.Shared.Next(6, 10);
                var code = Random.Shared.Next(1, 10).ToString(CultureInfo.InvariantCulture);
                while (code.Length < length)
                {
                    code += Random.Shared.Next(0, 10).ToString(CultureInfo.InvariantCulture);
                }
                if (!state.UsedCodes.Contains(code) && state.Customers.All(c => c.Code != code))
                {
                    return code;
                }
            }
        }
    }
}
