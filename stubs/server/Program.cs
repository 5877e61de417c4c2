// Stand-in for the app's REST server: the *.php endpoints the app calls, as minimal APIs over MariaDB.
using System.Data.Common;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using MySqlConnector;

var cs = Environment.GetEnvironmentVariable("SHOP_DB_CONNECTION")
    ?? "Server=127.0.0.1;Port=3306;Database=shop;User ID=shop;Password=shop-pass;ConvertZeroDateTime=true";
var app = WebApplication.CreateBuilder(args).Build();

// Runs the posted SQL as given and answers its rows.
app.MapPost("/getListByParams.php", ctx => Handle(ctx, (c, b, w) => Rows(new MySqlCommand(Str(b, "sqlcommand"), c), w)));

// Runs sqlcommand (non-query), then answers the rows of sqlget.
app.MapPost("/getListByParamsCommand.php", ctx => Handle(ctx, async (c, b, w) =>
{
    if (!string.IsNullOrWhiteSpace(Str(b, "sqlcommand")))
        await new MySqlCommand(Str(b, "sqlcommand"), c).ExecuteNonQueryAsync();
    if (string.IsNullOrWhiteSpace(Str(b, "sqlget"))) { w.WriteStartArray(); w.WriteEndArray(); return; }
    await Rows(new MySqlCommand(Str(b, "sqlget"), c), w);
}));

// Customers whose phone and password (spe_code10, compared case-sensitively) both match.
app.MapPost("/ArapLogin.php", ctx => Handle(ctx, (c, b, w) =>
{
    var cmd = new MySqlCommand("SELECT * FROM tbl_mg_arap WHERE arap_tel_home = @t AND BINARY spe_code10 = @p" +
        " AND @t <> '' AND @p <> '' ORDER BY arap_id", c);
    cmd.Parameters.AddWithValue("@t", Str(b, "arap_tel_home"));
    cmd.Parameters.AddWithValue("@p", Str(b, "spe_code10"));
    return Rows(cmd, w);
}));

// Registers a customer; an empty arap_code becomes one made from the new id.
app.MapPost("/ArapModule.php", ctx => Handle(ctx, async (c, b, w) =>
{
    var id = await Insert(c, null, "tbl_mg_arap", b, new());
    var fix = new MySqlCommand("UPDATE tbl_mg_arap SET arap_code = @code WHERE arap_id = @id AND COALESCE(arap_code, '') = ''", c);
    fix.Parameters.AddWithValue("@code", $"ARAP{id:D6}");
    fix.Parameters.AddWithValue("@id", id);
    await fix.ExecuteNonQueryAsync();
    await RowById(c, "tbl_mg_arap", "arap_id", id, w);
}));

// Stores an order header (new fich_id) and its Lines, answers the stored header.
app.MapPost("/uploadOrderdb.php", ctx => Handle(ctx, async (c, b, w) =>
{
    long id;
    await using (var tx = await c.BeginTransactionAsync())
    {
        id = await Insert(c, tx, "tbl_mg_order_fich", b, new());
        if (Prop(b, "Lines") is { ValueKind: JsonValueKind.Array } lines)
            foreach (var line in lines.EnumerateArray())
                await Insert(c, tx, "tbl_mg_order_fich_line", line, new() { ["fich_id"] = id });
        await tx.CommitAsync();
    }
    await RowById(c, "tbl_mg_order_fich", "fich_id", id, w);
}));

app.Run();

async Task Handle(HttpContext ctx, Func<MySqlConnection, JsonElement, Utf8JsonWriter, Task> work)
{
    JsonElement body;
    try
    {
        using var doc = await JsonDocument.ParseAsync(ctx.Request.Body);
        body = doc.RootElement.Clone();
    }
    catch (JsonException e)
    {
        ctx.Response.StatusCode = 400;
        await ctx.Response.WriteAsync("bad JSON body: " + e.Message);
        return;
    }
    var buffer = new MemoryStream();
    try
    {
        await using var c = new MySqlConnection(cs);
        await c.OpenAsync();
        await using var w = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        await work(c, body, w);
    }
    catch (Exception e)
    {
        app.Logger.LogError("{Path}: {Message}", ctx.Request.Path, e.Message);
        ctx.Response.StatusCode = 500;
        await ctx.Response.WriteAsync(e.Message);
        return;
    }
    ctx.Response.ContentType = "application/json; charset=utf-8";
    await ctx.Response.Body.WriteAsync(buffer.ToArray());
}

// Rows as a JSON array of objects keyed by column name.
static async Task Rows(MySqlCommand cmd, Utf8JsonWriter w)
{
    await using var r = await cmd.ExecuteReaderAsync();
    w.WriteStartArray();
    while (await r.ReadAsync())
    {
        w.WriteStartObject();
        for (var i = 0; i < r.FieldCount; i++)
        {
            w.WritePropertyName(r.GetName(i));
            var v = r.IsDBNull(i) ? null : r.GetValue(i);
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case bool x: w.WriteBooleanValue(x); break;
                case string x: w.WriteStringValue(x); break;
                case DateTime x: w.WriteStringValue(x.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)); break;
                case decimal x: w.WriteNumberValue(x); break;
                case double x: w.WriteNumberValue(x); break;
                case float x: w.WriteNumberValue(x); break;
                case int or long or short or sbyte or byte or uint or ulong or ushort: w.WriteNumberValue(Convert.ToDecimal(v)); break;
                case byte[] x: w.WriteBase64StringValue(x); break;
                default: w.WriteStringValue(Convert.ToString(v, CultureInfo.InvariantCulture)); break;
            }
        }
        w.WriteEndObject();
    }
    w.WriteEndArray();
}

static Task RowById(MySqlConnection c, string table, string key, long id, Utf8JsonWriter w)
{
    var cmd = new MySqlCommand($"SELECT * FROM {table} WHERE {key} = @id", c);
    cmd.Parameters.AddWithValue("@id", id);
    return Rows(cmd, w);
}

// Inserts the table's non-auto-increment columns found in the JSON object (names matched
// case-insensitively, values converted to the column's type); `set` overrides the JSON.
static async Task<long> Insert(MySqlConnection c, MySqlTransaction? tx, string table, JsonElement obj, Dictionary<string, object> set)
{
    IReadOnlyCollection<DbColumn> columns;
    await using (var r = await new MySqlCommand($"SELECT * FROM {table} LIMIT 0", c, tx).ExecuteReaderAsync())
        columns = r.GetColumnSchema();
    var cmd = new MySqlCommand { Connection = c, Transaction = tx };
    var names = new List<string>();
    foreach (var col in columns.Where(x => x.IsAutoIncrement != true))
    {
        var value = set.TryGetValue(col.ColumnName, out var s) ? s
            : Prop(obj, col.ColumnName) is { } j ? FromJson(j, col.DataType!) : null;
        if (value == null) continue;
        names.Add(col.ColumnName);
        cmd.Parameters.AddWithValue("@p" + names.Count, value);
    }
    cmd.CommandText = $"INSERT INTO {table} ({string.Join(", ", names)}) VALUES ({string.Join(", ", names.Select((_, i) => "@p" + (i + 1)))})";
    await cmd.ExecuteNonQueryAsync();
    return cmd.LastInsertedId;
}

static object? FromJson(JsonElement j, Type t)
{
    var inv = CultureInfo.InvariantCulture;
    var text = j.ValueKind == JsonValueKind.String ? j.GetString()! : j.GetRawText();
    if (j.ValueKind is JsonValueKind.Null or JsonValueKind.Undefined or JsonValueKind.Object or JsonValueKind.Array) return null;
    if (t == typeof(string)) return text;
    if (t == typeof(DateTime))
        return DateTimeOffset.TryParse(text, inv, DateTimeStyles.None, out var o) ? o.DateTime
            : DateTime.TryParse(text, inv, DateTimeStyles.None, out var d) ? d : null;
    if (t == typeof(bool)) return j.ValueKind == JsonValueKind.True || (decimal.TryParse(text, inv, out var n) && n != 0);
    if (j.ValueKind is JsonValueKind.True or JsonValueKind.False) return j.ValueKind == JsonValueKind.True ? 1 : 0;
    return decimal.TryParse(text, NumberStyles.Float, inv, out var m) ? m : double.TryParse(text, NumberStyles.Float, inv, out var f) ? f : null;
}

static JsonElement? Prop(JsonElement obj, string name)
{
    if (obj.ValueKind == JsonValueKind.Object)
        foreach (var p in obj.EnumerateObject())
            if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p.Value;
    return null;
}

static string? Str(JsonElement obj, string name) =>
    Prop(obj, name) is { ValueKind: JsonValueKind.String } j ? j.GetString() : null;
