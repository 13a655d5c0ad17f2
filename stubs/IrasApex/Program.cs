// Stand-in for the tax authority's employment-income API and for the sign-in gateway that the payroll
// software registers with (the outside servers the IRAS parts call); not the real services. Run on this
// machine: dotnet run --project stubs/IrasApex --urls http://127.0.0.1:5090
// - POST (any path): a filing. It needs a bearer token with an x-apex-apikey, or an x-ibm-client-id, and
//   checks the filing: employer, year, the totals of orgAndSubmissionInfo against the employees sent, and
//   each employee's id and name. It answers returnCode 10 (validated only), 20 (accepted) or 30 with the
//   faults, and statusCode "200"/"400" for the older client.
// - Sign-in: <gateway>/register.aspx?id= registers a sign-in, <authority>/Authentication/CorpPassAuth gives
//   the address the user signs in at, which sends the user back to <gateway>/redirect.aspx with a code, and
//   <gateway>/gettoken.aspx?id= gives the token once that sign-in has come back.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

var app = WebApplication.CreateBuilder(args).Build();
var tokens = new ConcurrentDictionary<string, string>();   // sign-in id -> token ("" until signed in)

app.MapGet("/{**path}", (HttpRequest r, string path) =>
{
    var q = r.Query;
    string id = q["id"], self = $"{r.Scheme}://{r.Host}";
    if (path.EndsWith("register.aspx")) { tokens[id] = ""; return Results.Ok(new { data = new { id } }); }
    if (path.EndsWith("Authentication/CorpPassAuth"))
        return string.IsNullOrEmpty(r.Headers["X-IBM-Client-Id"]) ? Results.Unauthorized()
            : Results.Ok(new { returnCode = 10, data = new { url = $"{self}/signin?state={Uri.EscapeDataString(q["state"])}&callback_url={Uri.EscapeDataString(q["callback_url"])}" } });
    if (path.EndsWith("iras.aspx")) { tokens[id] = ""; return Results.Redirect($"{self}/signin?state={Uri.EscapeDataString(id)}&callback_url={Uri.EscapeDataString($"{self}/{path.Replace("iras.aspx", "redirect.aspx")}")}"); }
    if (path == "signin") return Results.Redirect($"{q["callback_url"]}?code={Guid.NewGuid():N}&state={Uri.EscapeDataString(q["state"])}");
    if (path.EndsWith("redirect.aspx"))
    {
        if (!tokens.ContainsKey(q["state"])) return Results.BadRequest("Unknown sign-in.");
        tokens[q["state"]] = "tok-" + q["code"];
        return Results.Text("Signed in.");
    }
    if (path.EndsWith("gettoken.aspx"))
        return Results.Ok(new { data = new { token = tokens.TryGetValue(id ?? "", out var t) && t != "" ? t : null } });
    return Results.NotFound();
});

app.MapPost("/{**path}", async (HttpRequest r) =>
{
    var bearer = r.Headers.Authorization.ToString();
    if (string.IsNullOrEmpty(r.Headers["x-ibm-client-id"]) && (!bearer.StartsWith("Bearer ") || bearer.Length <= 7 || string.IsNullOrEmpty(r.Headers["x-apex-apikey"])))
        return Results.Json(new { returnCode = 50, statusCode = "401", info = new { message = "No access token or API key." } }, statusCode: 401);
    JsonObject doc;
    try { doc = JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync()) as JsonObject ?? throw new JsonException(); }
    catch (JsonException) { return Results.Json(new { returnCode = 30, statusCode = "400", info = new { message = "The body is not a JSON object." } }); }

    JsonNode Get(JsonNode n, string name) => n is JsonObject o ? o.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value : null;
    bool Has(JsonNode n, string name) => Get(n, name) is JsonObject o && o.Count > 0;
    string Text(JsonNode n, string name) => Get(n, name)?.ToString() ?? "";
    decimal Number(JsonNode n, string name) => decimal.TryParse(Text(n, name), out var d) ? d : 0;
    var faults = new List<object>();
    void Fault(string field, string message) => faults.Add(new { field, message });

    var info = Get(doc, "orgAndSubmissionInfo");
    var employees = (Get(doc, "employeePersonalParticulars") as JsonArray)?.ToList() ?? new List<JsonNode>();
    if (info == null) Fault("orgAndSubmissionInfo", "Missing.");
    if (Text(info, "employerTaxRefNumber").Trim() == "") Fault("employerTaxRefNumber", "Missing.");
    if (!int.TryParse(Text(info, "incomeYear"), out var year) || year < 2000 || year > DateTime.Now.Year) Fault("incomeYear", $"Not a past year: {Text(info, "incomeYear")}");
    if (Text(info, "submissionType").Trim() == "") Fault("submissionType", "Missing.");
    if (employees.Count == 0) Fault("employeePersonalParticulars", "No employee.");
    if (Number(info, "totalNumberIR8A") != employees.Count(e => Has(e, "ir8a")))
        Fault("totalNumberIR8A", $"{Text(info, "totalNumberIR8A")} given, {employees.Count(e => Has(e, "ir8a"))} IR8A records sent.");
    var income = employees.Sum(e => Number(Get(e, "ir8a"), "totalIncome"));
    if (Number(info, "amountTotalIncomeOfIR8A") != income) Fault("amountTotalIncomeOfIR8A", $"{Text(info, "amountTotalIncomeOfIR8A")} given, the records add up to {income}.");
    if (Number(info, "totalNumberOfApp8A") != employees.Count(e => Has(e, "appendix8A"))) Fault("totalNumberOfApp8A", "Does not match the appendix 8A records sent.");
    if (Number(info, "totalNumberOfApp8B") != employees.Count(e => Has(e, "appendix8B"))) Fault("totalNumberOfApp8B", "Does not match the appendix 8B records sent.");
    for (int i = 0; i < employees.Count; i++)
    {
        if (Text(employees[i], "idNumber").Trim() == "") Fault($"employeePersonalParticulars[{i}].idNumber", "Missing.");
        else if (employees.Take(i).Any(e => Text(e, "idNumber") == Text(employees[i], "idNumber"))) Fault($"employeePersonalParticulars[{i}].idNumber", $"{Text(employees[i], "idNumber")} is sent twice.");
        if (Text(employees[i], "name").Trim() == "") Fault($"employeePersonalParticulars[{i}].name", "Missing.");
    }
    // The older client also reads a result per form: the records taken, and the faults (all kept under IR8A).
    object Form(string name, string[] errors) => new { output = $"{employees.Count(e => Has(e, name))} record(s)", warnings = new string[0], errors };
    var messages = faults.Select(f => f.ToString()).ToArray();
    var forms = new { ir8a = Form("ir8a", messages), ir8s = Form("ir8s", new string[0]), a8a = Form("appendix8A", new string[0]), a8b = Form("appendix8B", new string[0]) };
    if (faults.Count > 0)
        return Results.Json(new { returnCode = 30, statusCode = "400", msgError = $"{faults.Count} fault(s)", info = new { fieldInfoList = faults }, forms.ir8a, forms.ir8s, forms.a8a, forms.a8b });
    var validateOnly = Text(info, "validateOnly") == "true";
    return Results.Json(new
    {
        returnCode = validateOnly ? 10 : 20, statusCode = "200", output = validateOnly ? "Validated" : "Accepted",
        forms.ir8a, forms.ir8s, forms.a8a, forms.a8b,
        data = new { employerTaxRefNumber = Text(info, "employerTaxRefNumber"), incomeYear = year, records = employees.Count, amountTotalIncome = income,
                     acknowledgementNo = validateOnly ? null : $"{year}{Text(info, "employerTaxRefNumber").Trim()}-{employees.Count:D5}-{DateTime.Now:HHmmss}" }
    });
});
app.Run();
