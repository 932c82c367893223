// Stand-in for the GALNONIX API back end (not available here), written for this project.
// Serves, under the real paths, what the app's services call: Identity/ (discovery, key set, token
// with the password grant, user info, Account/...), members/..., providers/..., drugs/... and Notification/...,
// and the bill pay page the app opens in the browser.
// Start: see README.md.
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Api.Drugs.Contracts;
using GALNONIX.Api.Contracts.Constants;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Members.Contracts.Spending;
using GALNONIX.Api.Notifications.Contracts;
using GALNONIX.Api.Providers.Contracts;
using Microsoft.Extensions.Primitives;
using StubApi;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
// --urls on the command line is used as given; otherwise 127.0.0.1 and --port (ASPNETCORE_URLS is ignored)
if (!args.Any(a => a.StartsWith("--urls", StringComparison.OrdinalIgnoreCase)))
    builder.WebHost.UseUrls($"http://127.0.0.1:{builder.Configuration["port"] ?? "5099"}");

string dataPath = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var store = new Store(dataPath);
var tokens = new Tokens(int.Parse(builder.Configuration["token-lifetime"] ?? "3600"));
var dateCultures = Cultures();
string[] scopesSupported = ["openid", "email", "profile", "member.lantavex.api", "profile.lantavex.identity"];

var app = builder.Build();
app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
});
// a passing outage, for runs and tests: after POST /outage?path=P the next request whose path ends with P answers 503
string outage = null;
app.Use(async (ctx, next) =>
{
    if (outage != null && ctx.Request.Path.Value.EndsWith(outage, StringComparison.OrdinalIgnoreCase) && Interlocked.Exchange(ref outage, null) != null)
        ctx.Response.StatusCode = 503;
    else
        await next();
});
app.MapPost("/outage", (string path) => { outage = path; return Empty(); });

// ---- helpers ----
IResult Json(object o, int status = 200) =>
    Results.Text(JsonSerializer.Serialize(o, Store.Out), "application/json; charset=utf-8", Encoding.UTF8, status);
// validation errors the way the app reads them: {"Field":["message"]}
IResult Bad(string field, string message) => Json(new Dictionary<string, string[]> { [field] = [message] }, 400);
IResult Empty() => Json(new { }); // the app's EmptyResponse
// Every OAuth error answers 400, including invalid_client after a Basic Authorization header,
// where RFC 6749 has the server answer 401 with a WWW-Authenticate challenge.
IResult OAuthError(string error, string description = null) => Json(new { error, error_description = description }, 400);
string Authority(HttpRequest r) => $"{r.Scheme}://{r.Host}{r.PathBase}/Identity";

Account Caller(HttpContext ctx)
{
    string h = ctx.Request.Headers.Authorization;
    if (h == null || !h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
    int? userId = tokens.Validate(h[7..].Trim());
    lock (store) return store.Data.Accounts.FirstOrDefault(a => a.UserId == userId);
}

IResult Unauthorized(HttpContext ctx)
{
    // The challenge names invalid_token even when no Authorization header was sent at all; RFC
    // 6750 has a resource server leave out the error code when the request carries no
    // authentication.
    ctx.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
    return Results.StatusCode(401);
}

// the bearer token's login, kept in Items for the handler; 401 without one. A route with {n} also
// needs a known member number (else 404) that the login may see (else 403).
async ValueTask<object> SignedIn(EndpointFilterInvocationContext efc, EndpointFilterDelegate next)
{
    var ctx = efc.HttpContext;
    var account = Caller(ctx);
    if (account == null) return Unauthorized(ctx);
    if (ctx.Request.RouteValues["n"] is string n)
        lock (store)
        {
            if (!store.IsKnown(n)) return Results.NotFound();
            if (!store.CanSee(account, n)) return Results.StatusCode(403);
        }
    ctx.Items[nameof(Account)] = account;
    return await next(efc);
}
Account Me(HttpContext ctx) => (Account)ctx.Items[nameof(Account)];

// a JSON body in a contract class's shape (read like ASP.NET does); a missing or malformed one → 400 naming the field
async Task<(T body, IResult error)> Body<T>(HttpRequest r) where T : class
{
    string text = await new StreamReader(r.Body).ReadToEndAsync();
    T body;
    try { body = string.IsNullOrWhiteSpace(text) ? null : JsonSerializer.Deserialize<T>(text, Store.Requests); }
    catch (JsonException e)
    {
        string field = e.Path?.TrimStart('$', '.') is { Length: > 0 } p ? p : typeof(T).Name;
        return (null, Bad(field, $"The value is not valid for {field}."));
    }
    return body == null ? (null, Bad(typeof(T).Name, "A request body is required.")) : (body, null);
}

static bool TryInt(StringValues v, int fallback, out int value)
{
    value = fallback;
    return StringValues.IsNullOrEmpty(v) || int.TryParse(v, out value);
}

// dates in queries come from the phone's DateTime.ToString() (its culture) or ISO
bool TryDate(StringValues v, DateTime fallback, out DateTime value)
{
    value = fallback;
    if (StringValues.IsNullOrEmpty(v)) return true;
    foreach (var culture in dateCultures)
        if (DateTime.TryParse(v, culture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.RoundtripKind, out value)) return true;
    return false;
}

static CultureInfo[] Cultures()
{
    var list = new List<CultureInfo> { CultureInfo.InvariantCulture, CultureInfo.CurrentCulture };
    try { list.Insert(1, CultureInfo.GetCultureInfo("en-US")); } catch (CultureNotFoundException) { } // invariant-globalization hosts
    return list.ToArray();
}

// ---- Identity/ (the app's authority is {ApiUri}Identity) ----
app.MapGet("/Identity/.well-known/openid-configuration", (HttpRequest r) =>
{
    string id = Authority(r);
    return Json(new Dictionary<string, object>
    {
        ["issuer"] = id,
        ["jwks_uri"] = id + "/.well-known/jwks",
        ["token_endpoint"] = id + "/connect/token",
        ["userinfo_endpoint"] = id + "/connect/userinfo",
        ["scopes_supported"] = scopesSupported,
        ["claims_supported"] = new[] { "sub", "given_name", "family_name", "name", "email", "email_verified",
            Constants.ClaimNames.UserId, Constants.ClaimNames.MemberNumber, Constants.ClaimNames.MemberNumbers, Constants.ClaimNames.PasswordExpiration },
        ["grant_types_supported"] = new[] { "password" },
        ["response_types_supported"] = new[] { "token" },
        ["subject_types_supported"] = new[] { "public" },
        ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
        ["token_endpoint_auth_methods_supported"] = new[] { "client_secret_post", "client_secret_basic" },
    });
});

app.MapGet("/Identity/.well-known/jwks", () => Json(tokens.KeySet()));

// the version file the app reads at start: this API's address for app versions from MinAppVersion on
app.MapGet("/version.txt", (HttpRequest r) =>
{
    var version = new[] { new { Api = $"{r.Scheme}://{r.Host}{r.PathBase}/", MinVersion = store.Data.MinAppVersion } };
    return Json(new { Android = version, Ios = version });
});

app.MapPost("/Identity/connect/token", async (HttpContext ctx) =>
{
    if (!ctx.Request.HasFormContentType) return OAuthError("invalid_request", "A form body is expected.");
    var form = await ctx.Request.ReadFormAsync();
    string clientId = form["client_id"];
    string auth = ctx.Request.Headers.Authorization;
    if (auth?.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase) == true)
    {
        try { clientId = Uri.UnescapeDataString(Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..].Trim())).Split(':')[0]); }
        catch (FormatException) { return OAuthError("invalid_client"); }
    }
    // Only the client id is compared. The secret, whether in the form or after the colon of the
    // Basic header, is never checked. An OAuth 2.0 server that offers client_secret_post and
    // client_secret_basic authenticates the client by that secret.
    if (clientId != Tokens.ClientId) return OAuthError("invalid_client");
    if (form["grant_type"] != "password") return OAuthError("unsupported_grant_type");

    string[] scopes = StringValues.IsNullOrEmpty(form["scope"])
        ? scopesSupported
        : form["scope"].ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (scopes.Except(scopesSupported).Any()) return OAuthError("invalid_scope");

    string token;
    lock (store)
    {
        var account = store.FindAccount(form["username"]);
        if (account == null || account.Password != form["password"]) return OAuthError("invalid_grant", "invalid_username_or_password");
        token = tokens.Issue(account, Authority(ctx.Request), scopes);
    }
    ctx.Response.Headers.CacheControl = "no-store";
    return Json(new { access_token = token, expires_in = tokens.Lifetime, token_type = "Bearer", scope = string.Join(' ', scopes) });
});

app.MapMethods("/Identity/connect/userinfo", ["GET", "POST"], (HttpContext ctx) =>
{
    var a = Caller(ctx);
    if (a == null) return Unauthorized(ctx);
    lock (store)
    {
        // Every claim is returned whatever scopes the token was issued for, since Validate yields
        // only a user id. An OpenID Connect provider releases claims by scope, for example email
        // only with the email scope and the names only with profile.
        var claims = new Dictionary<string, object>
        {
            ["sub"] = a.UserId.ToString(),
            [Constants.ClaimNames.UserId] = a.UserId,
            ["given_name"] = a.FirstName,
            ["family_name"] = a.LastName,
            ["name"] = $"{a.FirstName} {a.LastName}",
            ["email"] = a.Email,
            ["email_verified"] = a.EmailVerified,
            [Constants.ClaimNames.MemberNumbers] = a.MemberNumbers,
        };
        if (a.MemberNumbers.Count > 0) claims[Constants.ClaimNames.MemberNumber] = a.MemberNumbers[0];
        if (a.PasswordExpiration is DateTime exp)
            claims[Constants.ClaimNames.PasswordExpiration] = new DateTimeOffset(DateTime.SpecifyKind(exp, exp.Kind == DateTimeKind.Unspecified ? DateTimeKind.Utc : exp.Kind)).ToUnixTimeSeconds();
        return Json(claims);
    }
});

// ---- members/ ----
// anonymous: the register page looks the theme up before there is a login
app.MapGet("/members/{n}/Logo", (string n) =>
{
    lock (store)
    {
        string logo = store.LogoOf(n);
        return logo == null ? Results.NotFound() : Json(new MobileLogo { Logo = logo });
    }
});

// the bill pay site that BillPay's authorization opens in the browser: the balance due (the stand-in takes no payment)
app.MapGet("/members/BillPay", (HttpRequest r) =>
{
    lock (store)
    {
        if (store.Data.BillPayAuthorizations.GetValueOrDefault(r.Query["authorization"].ToString()) is not { } n) return Results.NotFound();
        decimal due = (store.Data.Premiums.GetValueOrDefault(n) ?? []).Sum(p => p.CurrentBalance);
        return Results.Content(FormattableString.Invariant($"<html><body><h1>Premium bill pay</h1><p>Member {n}: ${due:0.00} due.</p><p>This stand-in takes no payment.</p></body></html>"), "text/html");
    }
});

// the rest need the bearer token of a login that may see member {n}
var members = app.MapGroup("/members").AddEndpointFilter(SignedIn);

members.MapGet("/{n}", (string n) =>
{
    lock (store) return store.FindMember(n) is { } m ? Json(m) : Results.NotFound();
});

members.MapGet("/{n}/Family", (string n) =>
{
    lock (store) return Json(store.FamilyOf(n) ?? []);
});

members.MapGet("/{n}/ClaimSearch", (HttpContext ctx, string n) =>
{
    var q = ctx.Request.Query;
    string memberNumber = StringValues.IsNullOrEmpty(q["MemberNumber"]) ? n : q["MemberNumber"].ToString();
    if (!TryDate(q["DateFrom"], DateTime.MinValue, out var from)) return Bad("DateFrom", $"The value '{q["DateFrom"]}' is not valid for DateFrom.");
    if (!TryDate(q["DateTo"], DateTime.MaxValue, out var to)) return Bad("DateTo", $"The value '{q["DateTo"]}' is not valid for DateTo.");
    if (from.Date > to.Date) return Bad("DateTo", "DateTo must not be before DateFrom.");
    if (!TryInt(q["SortInformation.PageSize"], 20, out int size) || size < 1) return Bad("SortInformation.PageSize", "PageSize must be a positive number.");
    if (!TryInt(q["SortInformation.PageNumber"], 1, out int page) || page < 1) return Bad("SortInformation.PageNumber", "PageNumber must be a positive number.");
    bool all = bool.TryParse(q["AllFamilyMembers"], out bool b) && b;
    bool ascending = bool.TryParse(q["SortInformation.SortAscending"], out b) && b;
    string sort = q["SortInformation.SortField"].ToString().ToLowerInvariant();
    if (int.TryParse(sort, out int sortIndex)) // enum sent as a number: ClaimSearchSort's order
        sort = Enum.IsDefined(typeof(ClaimSearchSort), sortIndex) ? ((ClaimSearchSort)sortIndex).ToString().ToLowerInvariant() : "";

    lock (store)
    {
        if (!store.IsKnown(memberNumber)) return Bad("MemberNumber", "Member number does not match our records.");
        if (!store.CanSee(Me(ctx), memberNumber)) return Results.StatusCode(403);
        var who = new HashSet<string> { memberNumber };
        if (all) who.UnionWith((store.FamilyOf(memberNumber) ?? []).Select(d => d.Number));

        var found = store.Data.Claims.Where(c => who.Contains(c.Member?.Number) && c.ServiceDate.Date >= from.Date && c.ServiceDate.Date <= to.Date);
        Func<ClaimHeader, object> key = sort switch
        {
            "claimnumber" => c => c.Number,
            "providername" => c => c.ServicingProvider?.Name,
            "placeofservice" => c => c.PlaceOfService,
            "membername" => c => c.Member?.Name,
            "accountnumber" => c => c.AccountNumber,
            "submitteddate" or "receiveddate" => c => c.ReceivedDate ?? c.ServiceDate,
            _ => c => c.ServiceDate, // ClaimDate, ServiceDate
        };
        var sorted = (ascending ? found.OrderBy(key) : found.OrderByDescending(key)).ThenBy(c => c.Id).ToList();
        return Json(new ClaimResponse { Claims = sorted.Skip((page - 1) * size).Take(size).ToList(), NumberOfRecords = sorted.Count });
    }
});

// ClaimDetailPage: a claim that the login may see, with its service lines
members.MapGet("/{n}/ClaimDetail", (HttpContext ctx, string n) =>
{
    if (!int.TryParse(ctx.Request.Query["claimId"], out int id)) return Bad("claimId", "claimId must be a number.");
    lock (store)
    {
        var claim = store.Data.Claims.FirstOrDefault(c => c.Id == id && store.CanSee(Me(ctx), c.Member?.Number));
        return claim == null ? Results.NotFound() : Json(claim);
    }
});

// ClaimDetailPage "Explanation of Benefits": a PDF written from the claim. This API holds the EOBs of claims
// that show an Internal one; for any other claim (none, or one held by Emdeon or ABG) it answers 404.
members.MapGet("/{n}/EOB", (HttpContext ctx, string n) =>
{
    var q = ctx.Request.Query;
    if (!int.TryParse(q["ClaimId"], out int id)) return Bad("ClaimId", "ClaimId must be a number.");
    lock (store)
    {
        var claim = store.Data.Claims.FirstOrDefault(c => c.Id == id && c.Member?.Number == q["MemberNumber"].ToString() && store.CanSee(Me(ctx), c.Member.Number));
        if (claim == null || (claim.ShowEob & (ShowEob.Internal | ShowEob.InternalFirst)) == 0) return Results.NotFound();
        var t = claim.Totals;
        var lines = new List<string>
        {
            $"Claim {claim.Number}    Member {claim.Member.Name} ({claim.Member.Number})",
            $"Provider {claim.ServicingProvider?.Name}    Service date {claim.ServiceDate:MM/dd/yyyy}    Processed {claim.ProcessDate:MM/dd/yyyy}",
            FormattableString.Invariant($"Billed ${t.Billed:0.00}    Plan paid ${t.Net:0.00}    You owe ${t.MemberResponsibility:0.00}"),
            "",
        };
        lines.AddRange(claim.Details.Select(d => FormattableString.Invariant(
            $"{d.SpecificDateOfService:MM/dd/yyyy}  {d.ProcedureInformation?.Code} {d.ProcedureInformation?.Description}  billed ${d.Amounts.Billed:0.00}  paid ${d.Amounts.Net:0.00}  you owe ${d.Amounts.MemberResponsibility:0.00}")));
        return Results.File(Pdf.Document("Explanation of Benefits", lines), "application/pdf", $"eob-{claim.Number}.pdf");
    }
});

members.MapGet("/{n}/Spending", (HttpContext ctx, string n) =>
{
    string periodKey = ctx.Request.Query["benefitPeriodKey"];
    lock (store)
    {
        // a dependant's spending is that of the plan's subscriber (the rows list the whole family)
        var periods = store.Data.Spending.GetValueOrDefault(n) ?? store.Data.Spending.GetValueOrDefault(store.FindMember(n)?.SubscriberNumber ?? "") ?? [];
        if (periods.Count == 0) return Json(new GetSpendingResponse());
        var chosen = string.IsNullOrEmpty(periodKey) ? periods[0] : periods.FirstOrDefault(p => p.BenefitPeriodKey == periodKey);
        if (chosen == null) return Bad("benefitPeriodKey", $"Benefit period '{periodKey}' was not found.");
        var answer = JsonSerializer.Deserialize<GetSpendingResponse>(JsonSerializer.Serialize(chosen, Store.Out), Store.Out);
        string planName = store.FindMember(n)?.Plan?.Description;
        answer.AvailableBenefitPeriods = periods.ToDictionary(p => p.BenefitPeriodKey,
            p => $"{p.BenefitPeriodEffectiveDate:MM/dd/yyyy} - {p.BenefitPeriodTermDate:MM/dd/yyyy}");
        answer.AvailableBenefitPeriodDetails = periods.ToDictionary(p => p.BenefitPeriodKey,
            p => new Period { EffectiveDate = p.BenefitPeriodEffectiveDate, TermDate = p.BenefitPeriodTermDate, PlanId = p.PlanId, PlanName = planName });
        return Json(answer);
    }
});

// CardPage: the card's front and back (blank placeholders of card size: the card art is not here)
members.MapGet("/{n}/pngs/BenefitCard", (string n) =>
    Json(new Assets([Png.Blank(1012, 638, $"ID card {n} front"), Png.Blank(1012, 638, $"ID card {n} back")])));

// CardPage "Send to Wallet": member {n}'s card as a Google Pay save JWT (Android) or an Apple Wallet pass (iOS)
members.MapGet("/{n}/Wallet", (HttpRequest r, string n) =>
{
    if (!Enum.TryParse(r.Query["platformType"], true, out PlatformType platform) || !Enum.IsDefined(platform))
        return Bad("platformType", $"The value '{r.Query["platformType"]}' is not valid for platformType.");
    lock (store)
    {
        if (store.FindMember(n) is not { } member) return Results.NotFound();
        string holder = $"{member.FirstName} {member.LastName}";
        if (platform == PlatformType.Android)
        {
            var card = new { id = n, cardTitle = member.Plan?.Description, header = holder, barcode = new { type = "QR_CODE", value = n } };
            // The issuer is this API's own authority, and the generic object has no classId and a
            // bare member number as its id. Google Wallet takes a save JWT only from a service
            // account named as its iss, and needs each object to name its class, so Google would
            // not save this card.
            return Json(new WalletCardResponse { Jwt = tokens.Sign(new { iss = Authority(r), aud = "google", typ = "savetowallet", payload = new { genericObjects = new[] { card } } }) });
        }
        // The archive holds only pass.json, with no manifest.json, signature or icon, and
        // pass.json lacks passTypeIdentifier, teamIdentifier and organizationName. Apple Wallet
        // requires all of these before it adds a pass.
        var pass = new MemoryStream();
        using (var zip = new ZipArchive(pass, ZipArchiveMode.Create, leaveOpen: true))
        using (var json = new StreamWriter(zip.CreateEntry("pass.json").Open()))
            json.Write(JsonSerializer.Serialize(new { formatVersion = 1, serialNumber = n, description = member.Plan?.Description, generic = new { primaryFields = new[] { new { key = "member", label = holder, value = n } } } }));
        return Json(new WalletCardResponse { Card = pass.ToArray() });
    }
});

// BenefitsPage: the plan's benefits; none (404) reads as "Your plan is not yet active."
members.MapGet("/{n}/Benefits", (string n) =>
{
    lock (store)
        return store.BenefitsOf(n) is { } benefits ? Json(benefits) : Results.NotFound();
});

members.MapGet("/{n}/FormularyLink", (HttpRequest r, string n) =>
{
    lock (store) return store.Data.FormularyLinks.GetValueOrDefault(r.Query["planCode"].ToString()) is { } link ? Json(link) : Results.NotFound();
});

// PdfPage: the plan's documents (wellness, sbc, formulary, doc) and letters, one-page PDFs written from the member and the request
members.MapGet("/{n}/pdfs/{kind}", (HttpRequest r, string n, string kind) =>
{
    string title = kind.ToLowerInvariant() switch
    {
        "wellness" => "Your Wellness Benefits", "sbc" => "Summary of Benefits and Coverage", "formulary" => "Formulary", "doc" => "Plan Document", "letter" => "Letter", _ => null,
    };
    lock (store)
    {
        if (title == null || store.FindMember(n) is not { } member) return Results.NotFound();
        var lines = new List<string>
        {
            $"Member {member.FirstName} {member.LastName} ({n})",
            $"Plan {member.Plan?.Description} ({r.Query["plan"].FirstOrDefault() ?? member.Plan?.Id}), group {r.Query["group"].FirstOrDefault() ?? member.Group?.Id}",
        };
        if (!StringValues.IsNullOrEmpty(r.Query["LetterRequestId"])) lines.Add($"Letter {r.Query["LetterRequestId"]} ({r.Query["Source"]})");
        if (store.BenefitsOf(n) is { Preferred: { } tier })
            lines.Add($"In network: primary care {tier.PrimaryCareVisit}, specialist {tier.SpecialtyVisit}, deductible {tier.IndividualDeductible}, out-of-pocket maximum {tier.IndividualOutOfPocketMax}");
        return Results.File(Pdf.Document(title, lines), "application/pdf", $"{kind}.pdf");
    }
});

// BillingPage: the premium bills of member {n}
members.MapGet("/{n}/Premium", (string n) =>
{
    lock (store) return Json(store.Data.Premiums.GetValueOrDefault(n) ?? []);
});

// BillingPage "Make a Payment": an authorization for the bill pay site (Revo), which the app opens in the browser.
// No bill pay account for {n} → ZX103 (not set up); an account under another email → an error message.
members.MapGet("/{n}/BillPay", (HttpRequest r, string n) =>
{
    lock (store)
    {
        if (store.Data.BillPayAccounts.GetValueOrDefault(n) is not { } email) return Json(new RevoAuth { ErrorCode = "ZX103", ErrorMessage = "The bill pay account has not been set up." });
        if (!string.Equals(email, r.Query["email"], StringComparison.OrdinalIgnoreCase)) return Json(new RevoAuth { ErrorCode = "ZX101", ErrorMessage = "The email does not match the bill pay account." });
        string authorization = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
        store.Data.BillPayAuthorizations[authorization] = n;
        return Json(new RevoAuth { AuthorizationNumber = authorization });
    }
});

members.MapGet("/{n}/CustomerService", (string n) =>
{
    lock (store) return store.Data.CustomerService.GetValueOrDefault(store.LogoOf(n) ?? "") is { } info ? Json(info) : Results.NotFound();
});

// ChangePcpPage "Confirm": a request to change member {n}'s PCP, pending for the rest of the run (PcpChangeStatus shows it)
members.MapPost("/{n}/ChangePcp", async (HttpContext ctx, string n) =>
{
    var (request, error) = await Body<MobilePcpChangeRequest>(ctx.Request);
    if (error != null) return error;
    if (request.EffectiveDate.Date < DateTime.Today) return Bad("EffectiveDate", "Effective Date must be today or later.");
    lock (store)
    {
        var member = store.FindMember(n);
        var pcp = store.Data.Providers.FirstOrDefault(p => p.Provider.ProviderNumber == request.ProviderNumber && p.Type == ProviderType.PrimaryCare);
        if (pcp == null || member?.Directory == null || !pcp.Directories.Contains(member.Directory.Id))
            return Bad("ProviderNumber", "This provider cannot be chosen as a primary care physician for this plan.");
        store.Data.PcpChanges[n] = new MobilePcpChangeStatusResponse
        {
            ProviderNumber = pcp.Provider.ProviderNumber, ProviderName = pcp.Provider.Name, RequestingUserName = $"{request.FirstName} {request.LastName}",
            EffectiveDate = request.EffectiveDate.Date, SubmitDate = DateTime.Today, Status = "Pending", MemberName = $"{member.FirstName} {member.LastName}", RequestingRole = "Member",
        };
        return Empty();
    }
});

// a pending PCP change of member {n}, or null (none)
members.MapGet("/{n}/PcpChangeStatus", (string n) =>
{
    lock (store) return Json(store.Data.PcpChanges.GetValueOrDefault(n));
});

members.MapGet("/{n}/CareGaps", (string n) =>
{
    lock (store) return Json(store.Data.CareGaps.GetValueOrDefault(n) ?? []);
});

members.MapGet("/{n}/GetQuestions", (HttpContext ctx, string n) =>
{
    var q = ctx.Request.Query;
    if (!TryInt(q["pageNumber"], 1, out int page) || page < 1) return Bad("pageNumber", "pageNumber must be a positive number.");
    if (!TryInt(q["pageSize"], 20, out int size) || size < 1) return Bad("pageSize", "pageSize must be a positive number.");
    int me = Me(ctx).UserId;
    lock (store)
    {
        var summaries = (store.Data.Questions.GetValueOrDefault(n) ?? []).Where(t => t.Messages.Count > 0).Select(t =>
        {
            var last = t.Messages.OrderBy(m => m.Date).Last();
            return new QuestionSummary
            {
                Id = t.Id, UserId = last.UserId, UserName = last.UserName, Category = t.Category ?? last.Category,
                Department = last.Department, Team = last.Team, LastMessageDate = last.Date, Message = last.Message,
                IsRead = t.Messages.All(m => m.IsRead || m.UserId == me), // unread = an answer the member has not opened
            };
        });
        return Json(summaries.OrderByDescending(s => s.LastMessageDate).Skip((page - 1) * size).Take(size).ToList());
    }
});

// ---- providers/ (the provider directory of the login's plans) ----
var providers = app.MapGroup("/providers").AddEndpointFilter(SignedIn);

static T Copy<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, Store.Out), Store.Out);

static double Miles(Coordinates a, Coordinates b)
{
    double Rad(decimal degrees) => (double)degrees * Math.PI / 180;
    double h = Math.Pow(Math.Sin((Rad(b.Latitude) - Rad(a.Latitude)) / 2), 2)
        + Math.Cos(Rad(a.Latitude)) * Math.Cos(Rad(b.Latitude)) * Math.Pow(Math.Sin((Rad(b.Longitude) - Rad(a.Longitude)) / 2), 2);
    return Math.Round(3958.8 * 2 * Math.Asin(Math.Sqrt(h)), 1);
}

static decimal? Number(StringValues v) => decimal.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal d) ? d : null;

// the position a request names as {name}.Latitude and {name}.Longitude (none, or 0,0: null)
static Coordinates At(IQueryCollection q, string name) =>
    Number(q[name + ".Latitude"]) is { } lat && Number(q[name + ".Longitude"]) is { } lon && (lat != 0 || lon != 0) ? new Coordinates(lat, lon) : null;

// a provider's offices with their distance from where the search is (none: no distances)
List<Office> Offices(DirectoryProvider p, Coordinates from)
{
    var offices = Copy(p.Provider.Offices);
    if (from != null) offices.ForEach(o => o.Address.DistanceFromSearchCoords = Miles(from, o.Address.Coords));
    return offices;
}

// SearchResultsPage: one record per provider office in the directory that matches the request, nearest first when it
// has a place (Coordinates for "Near Me", else the town of its Zip or City), 20 a page from Skip
providers.MapGet("/SearchV2", (HttpRequest r) =>
{
    var q = r.Query;
    string directory = q["Directory"];
    if (string.IsNullOrEmpty(directory)) return Bad("Directory", "Directory is required.");
    if (!TryInt(q["Skip"], 0, out int skip) || skip < 0) return Bad("Skip", "Skip must not be negative.");
    Enum.TryParse(q["ProviderType"], true, out ProviderType type);
    Enum.TryParse(q["ParticipationType"], true, out ParticipationType participation);
    Gender? gender = Enum.TryParse(q["Gender"], true, out Gender g) ? g : null;
    bool? facility = bool.TryParse(q["IsFacility"], out bool f) ? f : null;
    bool accepting = bool.TryParse(q["IsAcceptingNewPatients"], out bool a) && a;
    decimal? maxDistance = Number(q["MaxDistance"]);
    string Text(string key) => StringValues.IsNullOrEmpty(q[key]) ? null : q[key].ToString();
    bool Has(string value, string key) => Text(key) is not { } wanted || (value ?? "").Contains(wanted, StringComparison.OrdinalIgnoreCase);
    lock (store)
    {
        Coordinates from = At(q, "Coordinates")
            ?? (store.Data.Places.FirstOrDefault(p => p.Zip == Text("Zip") || string.Equals(p.City, Text("City"), StringComparison.OrdinalIgnoreCase)) is { } place
                ? new Coordinates(place.Latitude, place.Longitude) : null);
        var found = store.Data.Providers
            .Where(p => p.Directories.Contains(directory) && (facility == null || facility == (p.Gender == null)))
            .Where(p => type is ProviderType.All or ProviderType.Undefined || p.Type == type)
            .Where(p => (gender == null || p.Gender == gender) && (!accepting || p.Provider.IsAcceptingNewPatients))
            .Where(p => participation != ParticipationType.ShowTierOneOnly || p.Provider.IsTierOne)
            .Where(p => Has(p.Provider.Name, "FullName") && Has(p.Provider.LanguageList, "Language")
                && Has(p.Provider.HospitalAffiliation, "HospitalAffiliation") && Has(p.Provider.MedicalGroupAffiliation, "MedicalGroupAffiliation"))
            .SelectMany(p => Offices(p, from).Select((office, i) => new ProviderSearchResultV2
            {
                ProviderId = p.Provider.Id, ProviderAddressDirectoryId = p.Provider.Id * 10 + i + 1, ProviderNumber = p.Provider.ProviderNumber,
                Name = p.Provider.Name, Gender = p.Gender, IsTierOne = p.Provider.IsTierOne, IsAcceptingNewPatients = p.Provider.IsAcceptingNewPatients,
                Office = office, HasMultipleOffices = p.Provider.Offices.Count > 1, TermDate = p.Provider.TermDate, Distance = office.Address.DistanceFromSearchCoords,
            }))
            .Where(x => Text("Specialty") is not { } specialty || x.Office.Specialties.Contains(specialty, StringComparer.OrdinalIgnoreCase))
            .Where(x => maxDistance == null || x.Distance == null || (decimal)x.Distance <= maxDistance)
            .OrderBy(x => x.Distance ?? 0).ThenBy(x => x.Name).ToList();
        // SearchResponseV2, its Paged Providers written as the object it is ({Records, TotalRecords})
        return Json(new { SearchCoordinates = from, Providers = new { Records = found.Skip(skip).Take(SearchRequestV2.Take).ToList(), TotalRecords = found.Count } });
    }
});

// DoctorDetailPage / HospitalDetailPage from a result with a place: the provider of that office, distances from Coords
providers.MapGet("/address/{id:int}", (HttpRequest r, int id) =>
{
    lock (store)
    {
        if (store.Data.Providers.FirstOrDefault(p => p.Provider.Id == id / 10 && id % 10 >= 1 && id % 10 <= p.Provider.Offices.Count) is not { } found) return Results.NotFound();
        var provider = Copy(found.Provider);
        provider.Offices = Offices(found, At(r.Query, "Coords"));
        return Json(provider);
    }
});

// ParticipatingNetworks: the directories that the provider is in
providers.MapGet("/{number}/ParticipatingNetworks", (string number) =>
{
    lock (store)
    {
        if (store.Data.Providers.FirstOrDefault(p => p.Provider.ProviderNumber == number) is not { } found) return Results.NotFound();
        var networks = found.Directories.Select(d => new StateDirectory
        {
            Name = store.Data.Members.FirstOrDefault(m => m.Directory?.Id == d)?.Directory.Description ?? d, State = "IL",
            CoverageType = CoverageType.EmployerGroup, Description = d, IsTierOne = found.Provider.IsTierOne,
        });
        return Json(new GetParticipatingNetworksResult { StateDirectories = networks.ToList() });
    }
});

// DoctorDetailPage by number (My PCP, care gaps, results without a place): the provider in that directory, no distances
providers.MapGet("/{number}/{directory}", (string number, string directory) =>
{
    lock (store)
        return store.Data.Providers.FirstOrDefault(p => p.Provider.ProviderNumber == number && p.Directories.Contains(directory)) is { } found
            ? Json(found.Provider) : Results.NotFound();
});

providers.MapGet("/criteria", (HttpRequest r) =>
{
    if (string.IsNullOrEmpty(r.Query["Directory"])) return Bad("Directory", "Directory is required.");
    Enum.TryParse(r.Query["ProviderType"], true, out ProviderType type);
    lock (store)
    {
        var criteria = Copy(store.Data.ProviderCriteria);
        if (type is not (ProviderType.All or ProviderType.Undefined)) criteria.ProviderTypes.RemoveAll(t => t.Type != type);
        return Json(criteria);
    }
});

// LocationSearchPage: towns whose zip or name starts with the text ("city, ST" is matched by the city)
providers.MapGet("/textsearch", (HttpRequest r) =>
{
    string text = r.Query["zipCityState"].ToString().Split(',')[0].Trim();
    lock (store)
        return Json(store.Data.Places
            .Where(p => text.Length > 0 && (p.Zip.StartsWith(text) || p.City.StartsWith(text, StringComparison.OrdinalIgnoreCase)))
            .Select(p => new ZipCityState { City = p.City, State = p.State, Zip = p.Zip }).Take(10).ToList());
});

// DoctorSearchPage / HospitalSearchPage: the names in the directory that hold every word typed
IResult SearchByName(HttpRequest r, bool facilities)
{
    var q = r.Query;
    string[] words = q["Name"].ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) return Bad("Name", "Name is required.");
    if (!TryInt(q["MaxResult"], 10, out int max)) return Bad("MaxResult", "MaxResult must be a number.");
    bool pcpOnly = bool.TryParse(q["SearchForPcpOnly"], out bool b) && b;
    lock (store)
        return Json(store.Data.Providers
            .Where(p => p.Directories.Contains(q["Directory"].ToString()) && (p.Gender == null) == facilities && (!pcpOnly || p.Type == ProviderType.PrimaryCare))
            .Where(p => words.All(w => p.Provider.Name.Contains(w, StringComparison.OrdinalIgnoreCase)))
            .Select(p => new SearchByNameResult { Name = p.Provider.Name, Ids = [p.Provider.Id], ProviderNumbers = [p.Provider.ProviderNumber] })
            .OrderBy(p => p.Name).Take(max > 0 ? max : 10).ToList());
}
providers.MapGet("/SearchByPersonName", (HttpRequest r) => SearchByName(r, false));
providers.MapGet("/SearchByFacilityName", (HttpRequest r) => SearchByName(r, true));

providers.MapGet("/GetLanguages", () =>
{
    lock (store)
        return Json(store.Data.Providers.SelectMany(p => (p.Provider.LanguageList ?? "").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
            .Distinct().Order().ToList());
});

// ---- drugs/ (the formularies; a login is needed) ----
var drugs = app.MapGroup("/drugs").AddEndpointFilter(SignedIn);

// DrugSearchPage: the names in the formulary that start with the text typed
drugs.MapGet("/Search", (HttpRequest r) =>
{
    if (!TryInt(r.Query["FormularyId"], 0, out int formulary)) return Bad("FormularyId", "FormularyId must be a number.");
    string name = r.Query["DrugName"].ToString().Trim();
    if (name.Length == 0) return Bad("DrugName", "DrugName is required.");
    lock (store)
    {
        var names = store.Data.Drugs.Where(d => d.FormularyId == formulary && d.DrugName.StartsWith(name, StringComparison.OrdinalIgnoreCase))
            .Select(d => new Name { DrugName = d.DrugName }).OrderBy(d => d.DrugName).ToList();
        return Json(new DrugNameSearchResponse(names, names.Count));
    }
});

// DrugInfoPage: the forms of the drug of that name in the formulary (none when the formulary does not list it)
drugs.MapGet("/Detail", (HttpRequest r) =>
{
    if (!TryInt(r.Query["FormularyId"], 0, out int formulary)) return Bad("FormularyId", "FormularyId must be a number.");
    lock (store)
    {
        var forms = store.Data.Drugs.FirstOrDefault(d => d.FormularyId == formulary && string.Equals(d.DrugName, r.Query["DrugName"], StringComparison.OrdinalIgnoreCase))?.Drugs ?? [];
        return Json(new DrugDetailSearchResponse(forms, forms.Count));
    }
});

// ---- members/{n} question threads (customer service messages) ----
QuestionThread ThreadOf(string n, int id) => store.Data.Questions.GetValueOrDefault(n)?.FirstOrDefault(t => t.Id == id);
int NextMessageId() => store.Data.Questions.Values.SelectMany(ts => ts).SelectMany(t => t.Messages).Select(m => m.Id).DefaultIfEmpty(9000).Max() + 1;
QuestionMessage FromMember(HttpContext ctx, string category, string text) => new()
{
    Id = NextMessageId(), UserId = Me(ctx).UserId, UserName = $"{Me(ctx).FirstName} {Me(ctx).LastName}", Category = category, Date = DateTime.Now, Message = text, IsRead = true,
};

// MessageDetailPage: the messages of thread {id}, oldest first
members.MapGet("/{n}/GetQuestion", (HttpRequest r, string n) =>
{
    if (!int.TryParse(r.Query["id"], out int id)) return Bad("id", "id must be a number.");
    lock (store) return ThreadOf(n, id) is { } thread ? Json(thread.Messages.OrderBy(m => m.Date).ToList()) : Results.NotFound();
});

members.MapPost("/{n}/MarkQuestionMessageAsRead", (HttpRequest r, string n) =>
{
    if (!int.TryParse(r.Query["messageId"], out int id)) return Bad("messageId", "messageId must be a number.");
    lock (store)
    {
        var message = (store.Data.Questions.GetValueOrDefault(n) ?? []).SelectMany(t => t.Messages).FirstOrDefault(m => m.Id == id);
        if (message == null) return Results.NotFound();
        message.IsRead = true;
        return Empty();
    }
});

// AddMessagePage: the member's reply, added to the thread
members.MapPost("/{n}/AddQuestionMessage", (HttpContext ctx, string n) =>
{
    var q = ctx.Request.Query;
    if (!int.TryParse(q["questionId"], out int id)) return Bad("questionId", "questionId must be a number.");
    if (string.IsNullOrWhiteSpace(q["message"])) return Bad("message", "Message is required.");
    lock (store)
    {
        if (ThreadOf(n, id) is not { } thread) return Results.NotFound();
        thread.Messages.Add(FromMember(ctx, thread.Category, q["message"]));
        return Empty();
    }
});

// AskAQuestionPage: a new thread of member {n}, about questionMember
members.MapPost("/{n}/Question", (HttpContext ctx, string n) =>
{
    var q = ctx.Request.Query;
    if (string.IsNullOrWhiteSpace(q["category"])) return Bad("category", "Please select a category.");
    if (string.IsNullOrWhiteSpace(q["question"])) return Bad("question", "Question is required.");
    lock (store)
    {
        if (!StringValues.IsNullOrEmpty(q["questionMember"]) && !store.CanSee(Me(ctx), q["questionMember"])) return Bad("questionMember", "This member is not in your family.");
        if (!store.Data.Questions.TryGetValue(n, out var threads)) store.Data.Questions[n] = threads = [];
        string text = StringValues.IsNullOrEmpty(q["phoneNumber"]) ? q["question"].ToString() : $"{q["question"]} (Phone: {q["phoneNumber"]})";
        threads.Add(new QuestionThread
        {
            Id = store.Data.Questions.Values.SelectMany(ts => ts).Select(t => t.Id).DefaultIfEmpty(700).Max() + 1,
            Category = q["category"], Messages = [FromMember(ctx, q["category"], text)],
        });
        return Empty();
    }
});

// ---- Identity/Account/ (the calls made with a login) ----
// EmailConfirmationPage "Resend": the stand-in sends no mail; it notes the link on its console
app.MapPost("/Identity/Account/ResendConfirmation", (HttpContext ctx) =>
{
    string brand = ctx.Request.Query["brand"];
    if (brand is not ("GALNONIX" or "SYTATO")) return Bad("brand", "Brand must be GALNONIX or SYTATO.");
    var me = Me(ctx);
    lock (store)
    {
        if (me.EmailVerified) return Bad("Email", "This email address is already confirmed.");
        Console.WriteLine($"  (mail) {brand} confirmation link sent to {me.Email}");
        return Empty();
    }
}).AddEndpointFilter(SignedIn);

// ---- Identity/Account/ (the calls made before a login: register, password reset) ----
// the password rules the app states under its password fields
static string PasswordError(string password) =>
    password == null || password.Length < 8 ? "Password must have at least 8 characters." :
    password.Any(char.IsUpper) && password.Any(char.IsLower) && password.Any(c => !char.IsLetter(c)) ? null :
    "Password must have at least one uppercase, one lowercase, and one number or special character.";

// the eight-digit code of a reset mail or a recovery text
static string EightDigitCode() => RandomNumberGenerator.GetInt32(100_000_000).ToString("D8");

// RegisterPage "Create Account": a member of the data file (number and birthday as in its family) gets a login
app.MapPost("/Identity/Account/RegisterMember", async (HttpRequest r) =>
{
    var (request, error) = await Body<RegisterMemberRequest>(r);
    if (error != null) return error;
    if (PasswordError(request.Password) is { } message) return Bad("Password", message);
    lock (store)
    {
        if (store.FindAccount(request.Email) != null) return Bad("Email", "An account is already registered with this email address.");
        var member = store.FamilyOf(request.MemberNumber?.Trim() ?? "")?.FirstOrDefault(d => d.Number == request.MemberNumber.Trim());
        if (member == null) return Bad("MemberNumber", "Member number does not match our records.");
        if (member.DateOfBirth?.Date != request.DateOfBirth?.Date) return Bad("DateOfBirth", "The birthday does not match our records for this member number.");
        var account = new Account
        {
            UserId = store.Data.Accounts.Max(a => a.UserId) + 1, Email = request.Email.Trim(), Password = request.Password,
            FirstName = request.FirstName, LastName = request.LastName, MemberNumbers = [member.Number],
        };
        store.Data.Accounts.Add(account);
        Console.WriteLine($"  (mail) {request.Brand} confirmation link sent to {account.Email}");
        return Json(new RegistrationResult());
    }
});

// RequestResetPage "Send Verification Code": the stand-in sends no mail; it writes the code on its console
app.MapPost("/Identity/Account/RequestReset", async (HttpRequest r) =>
{
    var (request, error) = await Body<InitializeResetRequest>(r);
    if (error != null) return error;
    lock (store)
    {
        // a phone number instead of an email: the account whose confirmed recovery phone it is gets a text
        string digits = new(request.Email?.Where(char.IsDigit).ToArray() ?? []);
        var byPhone = store.Data.Accounts.FirstOrDefault(a => a.RecoveryPhone?.IsConfirmed == true && a.RecoveryPhone.PhoneNumber == digits);
        var account = store.FindAccount(request.Email) ?? byPhone;
        if (account == null) return Bad("Email", "No account is registered with this email address.");
        string code = EightDigitCode();
        store.Data.ResetCodes[code] = account.UserId;
        Console.WriteLine(account == byPhone ? $"  (text) password reset code {code} sent to {digits}" : $"  (mail) password reset code {code} sent to {account.Email}");
        return Empty();
    }
});

// ResetPage "Set New Password": a code from RequestReset, good for one reset
app.MapPost("/Identity/Account/Reset", async (HttpRequest r) =>
{
    var (request, error) = await Body<ResetRequest>(r);
    if (error != null) return error;
    if (PasswordError(request.Password) is { } message) return Bad("Password", message);
    if (request.ConfirmPassword != request.Password) return Bad("ConfirmPassword", "The passwords do not match.");
    lock (store)
    {
        if (!store.Data.ResetCodes.Remove(request.Token?.Trim() ?? "", out int userId)) return Bad("Token", "The verification code is not valid. Please request a new one.");
        var account = store.Data.Accounts.First(a => a.UserId == userId);
        account.Password = request.Password;
        account.PasswordExpiration = null; // a new password: the app assumes it lasts 100 days
        return Empty();
    }
});

// ---- Identity/Account/ (account settings) ----
// the app sends these without a bearer token: the email and password in the body name the login
Account Owner(string email, string password) => store.FindAccount(email) is { } a && a.Password == password ? a : null;

app.MapPost("/Identity/Account/ChangeEmail", async (HttpRequest r) =>
{
    var (request, error) = await Body<MobileChangeEmailRequest>(r);
    if (error != null) return error;
    if (!string.Equals(request.NewEmail?.Trim(), request.ConfirmEmail?.Trim(), StringComparison.OrdinalIgnoreCase)) return Bad("ConfirmEmail", "The emails do not match.");
    lock (store)
    {
        var account = Owner(request.CurrentEmail, request.Password);
        if (account == null) return Bad("Password", "The password is incorrect.");
        if (store.FindAccount(request.NewEmail) is { } taken && taken != account) return Bad("NewEmail", "An account is already registered with this email address.");
        string code = EightDigitCode(), newEmail = request.NewEmail.Trim();
        store.Data.EmailChanges[code] = (account.UserId, newEmail);
        Console.WriteLine($"  (mail) email change confirmation link {Authority(r)}/Account/ConfirmEmailChange?code={code} sent to {newEmail}");
        return Empty();
    }
});

// the link of the email change mail: the login's email is the new one from now on; each link works once
app.MapGet("/Identity/Account/ConfirmEmailChange", (string code) =>
{
    lock (store)
    {
        if (!store.Data.EmailChanges.Remove(code?.Trim() ?? "", out var change)) return Results.Text("This confirmation link is not valid or has already been used.", statusCode: 400);
        if (store.FindAccount(change.NewEmail) is { } taken && taken.UserId != change.UserId) return Results.Text("An account is already registered with this email address.", statusCode: 400);
        store.Data.Accounts.First(a => a.UserId == change.UserId).Email = change.NewEmail;
        return Results.Text($"Your email address is now {change.NewEmail}.");
    }
});

app.MapPost("/Identity/Account/ChangePassword", async (HttpRequest r) =>
{
    var (request, error) = await Body<MobileChangePasswordRequest>(r);
    if (error != null) return error;
    if (PasswordError(request.NewPassword) is { } message) return Bad("NewPassword", message);
    if (request.ConfirmPassword != request.NewPassword) return Bad("ConfirmPassword", "The passwords do not match.");
    lock (store)
    {
        var account = Owner(request.Email, request.OldPassword);
        if (account == null) return Bad("OldPassword", "The current password is incorrect.");
        account.Password = request.NewPassword;
        account.PasswordExpiration = null;
        return Empty();
    }
});

app.MapGet("/Identity/Account/GetRecoveryPhone", (HttpContext ctx) =>
{
    lock (store) return Json(Me(ctx).RecoveryPhone ?? new RecoveryPhoneInfo());
}).AddEndpointFilter(SignedIn);

// AddRecoveryPhonePage "Send Recovery Code": the stand-in sends no text message; it writes the code on its console
app.MapPost("/Identity/Account/AddRecoveryPhone", async (HttpRequest r) =>
{
    var (request, error) = await Body<MobileAddRecoveryPhoneRequest>(r);
    if (error != null) return error;
    string digits = new(request.PhoneNumber?.Where(char.IsDigit).ToArray() ?? []);
    if (digits.Length != 10) return Bad("PhoneNumber", "Please enter a 10-digit phone number.");
    if (!Enum.IsDefined(request.Carrier)) return Bad("Carrier", $"The value '{(int)request.Carrier}' is not valid for Carrier.");
    lock (store)
    {
        var account = Owner(request.Email, request.CurrentPassword);
        if (account == null) return Bad("CurrentPassword", "The password is incorrect.");
        account.RecoveryPhone = new RecoveryPhoneInfo
        {
            PhoneNumber = digits, Carrier = request.Carrier, RequestedDateUtc = DateTime.UtcNow, ExpirationDateUtc = DateTime.UtcNow.AddMinutes(15),
        };
        account.RecoveryCode = EightDigitCode();
        Console.WriteLine($"  (text) recovery code {account.RecoveryCode} sent to {digits}");
        return Empty();
    }
});

app.MapPost("/Identity/Account/ConfirmRecoveryPhone", async (HttpRequest r) =>
{
    var (request, error) = await Body<MobileConfirmRecoveryPhoneRequest>(r);
    if (error != null) return error;
    lock (store)
    {
        var account = store.FindAccount(request.Email);
        if (account == null) return Bad("Email", "No account is registered with this email address.");
        var phone = account.RecoveryPhone;
        if (account.RecoveryCode == null || account.RecoveryCode != request.RecoveryCode?.Trim() || phone.ExpirationDateUtc < DateTime.UtcNow)
            return Bad("RecoveryCode", "The recovery code is not valid.");
        account.RecoveryCode = null;
        phone.ConfirmedDateUtc = DateTime.UtcNow;
        phone.IsConfirmed = true;
        return Json(phone);
    }
});

// ---- Notification/ (per login: the activity feed and the push settings) ----
var notification = app.MapGroup("/Notification").AddEndpointFilter(SignedIn);

// MessageId as the app writes it in a query (MessageId.ToQueryString(): Id=5&IdType=Numeric)
IResult FindNotification(HttpContext ctx, out Notification found)
{
    found = null;
    var q = ctx.Request.Query;
    if (!int.TryParse(q["Id"], out int id)) return Bad("Id", "Id must be a number.");
    if (!Enum.TryParse(q["IdType"], true, out IdType type) || !Enum.IsDefined(type)) return Bad("IdType", $"The value '{q["IdType"]}' is not valid for IdType.");
    found = store.Data.Notifications.GetValueOrDefault(Me(ctx).UserId)?.FirstOrDefault(n => n.Id?.Id == id && n.Id.IdType == type);
    return found == null ? Results.NotFound() : null;
}

notification.MapGet("/NotificationSearch", (HttpContext ctx) =>
{
    var q = ctx.Request.Query;
    if (!TryInt(q["pageNumber"], 1, out int page) || page < 1) return Bad("pageNumber", "pageNumber must be a positive number.");
    if (!TryInt(q["pageSize"], 20, out int size) || size < 1) return Bad("pageSize", "pageSize must be a positive number.");
    lock (store)
    {
        var all = (store.Data.Notifications.GetValueOrDefault(Me(ctx).UserId) ?? []).OrderByDescending(n => n.DateAdded).ToList();
        return Json(new GALNONIX.Api.Notifications.Contracts.SearchResponse { RecordCount = all.Count, Notifications = all.Skip((page - 1) * size).Take(size).ToList() });
    }
});

notification.MapGet("/GetNotification", (HttpContext ctx) =>
{
    string mark = ctx.Request.Query["markAsRead"];
    bool markAsRead = false;
    if (!string.IsNullOrEmpty(mark) && !bool.TryParse(mark, out markAsRead)) return Bad("markAsRead", $"The value '{mark}' is not valid for markAsRead.");
    lock (store)
    {
        if (FindNotification(ctx, out var found) is { } error) return error;
        if (markAsRead) found.IsRead = true;
        return Json(found);
    }
});

notification.MapDelete("/DeleteNotification", (HttpContext ctx) =>
{
    lock (store)
    {
        if (FindNotification(ctx, out var found) is { } error) return error;
        store.Data.Notifications[Me(ctx).UserId].Remove(found);
        return Empty();
    }
});

// a device's push address: it belongs to the login that registered it last
notification.MapPost("/PushNotification/Bindings", async (HttpContext ctx) =>
{
    var (binding, error) = await Body<Binding>(ctx.Request);
    if (error != null) return error;
    if (string.IsNullOrWhiteSpace(binding.Address)) return Bad("Address", "Address is required.");
    if (!Enum.IsDefined(binding.BindingType)) return Bad("BindingType", $"The value '{(int)binding.BindingType}' is not valid for BindingType.");
    binding.Address = binding.Address.Trim();
    lock (store)
    {
        foreach (var list in store.Data.PushBindings.Values) list.RemoveAll(b => b.Address == binding.Address);
        int me = Me(ctx).UserId;
        if (!store.Data.PushBindings.TryGetValue(me, out var mine)) store.Data.PushBindings[me] = mine = [];
        mine.Add(binding);
        return Empty();
    }
});

notification.MapGet("/PushNotification/Settings", (HttpContext ctx) =>
{
    lock (store) return Json(store.Data.PushSettings.GetValueOrDefault(Me(ctx).UserId) ?? new UserPushNotificationSettings());
});

notification.MapPost("/PushNotification/Settings", async (HttpContext ctx) =>
{
    var (settings, error) = await Body<UserPushNotificationSettings>(ctx.Request);
    if (error != null) return error;
    lock (store)
    {
        store.Data.PushSettings[Me(ctx).UserId] = settings;
        return Empty();
    }
});

app.Start();
foreach (string url in app.Urls) Console.WriteLine($"TorbeMex stand-in API listening on {url} (data: {dataPath})");
app.WaitForShutdown();
