/*
 * Base class for the API tests. xUnit builds a new instance for each test, and each instance
 * starts its own host through WebApplicationFactory with a fresh temporary folder holding the
 * SQLite file and the blob root, so tests share no data. Client sends the admin token as a Bearer
 * header and Anonymous sends none; both talk to the same host and database. Send asserts the
 * status and parses the JSON reply, Create posts a body and returns the new id, and StaffBody
 * builds a staff create body whose referenced records it first creates through the API. Dispose
 * closes the clients and the host before it deletes the folder.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Zalvotia.Ics.StaffManagement.Tests;

/// <summary>
/// Each test drives its own real host over HTTP, on a temporary SQLite file and blob folder.
/// </summary>
public abstract class ApiTest : IDisposable
{
    /// <summary>
    /// The folder is created as soon as the instance is built, and Dispose deletes it along with
    /// everything in it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("staff-management-").FullName;

    protected ApiTest()
    {
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
        {
            // Pooling=false means no pooled SQLite connection keeps test.db open after the host
            // stops, so the Directory.Delete in Dispose can remove the file.
            builder.UseSetting("ConnectionStrings:Default", $"Data Source={Path.Combine(_folder, "test.db")};Pooling=false");
            builder.UseSetting("BlobStoring:RootPath", Path.Combine(_folder, "blobs"));
            // The same value that Client sends below as its Bearer token.
            builder.UseSetting("Auth:AdminToken", "test-token");
            builder.UseSetting("Features:StaffManagement.Safe.Info", "true");
            builder.UseSetting("Settings:App.Title", "人员管理");
        });
        // The host is built on the first CreateClient; the second client reuses that host.
        Anonymous = Factory.CreateClient();
        Client = Factory.CreateClient();
        Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "test-token");
    }

    protected WebApplicationFactory<Program> Factory { get; }

    protected HttpClient Client { get; }

    protected HttpClient Anonymous { get; }

    /// <summary>
    /// The path assumes the blob root holds a subfolder named after the container class.
    /// </summary>
    protected string BlobFolder => Path.Combine(_folder, "blobs", "TempFileSystemBlobContainer");

    protected Task<JsonElement> Get(string url) => Send(HttpMethod.Get, url);

    protected Task<JsonElement> Post(string url, object body = null) => Send(HttpMethod.Post, url, body);

    protected Task<JsonElement> Put(string url, object body) => Send(HttpMethod.Put, url, body);

    /// <summary>
    /// Posts to the service root and reads "id" from the reply as a string; GetString throws if the
    /// reply has no string id.
    /// </summary>
    protected async Task<string> Create(string service, object body) => (await Post($"api/app/{service}", body)).GetProperty("id").GetString();

    /// <summary>
    /// Every request goes through the authenticated Client. The assert message carries the method,
    /// URL, status code and body. An empty reply returns a default JsonElement (ValueKind
    /// Undefined), and Clone keeps the element valid after its JsonDocument is gone.
    /// </summary>
    protected async Task<JsonElement> Send(HttpMethod method, string url, object body = null, HttpStatusCode expected = HttpStatusCode.OK)
    {
        var response = await Client.SendAsync(new HttpRequestMessage(method, url) { Content = body == null ? null : JsonContent.Create(body) });
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.StatusCode == expected, $"{method} {url}: {(int)response.StatusCode} {text}");
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement.Clone();
    }

    /// <summary>
    /// Expects a reply with an "items" array and returns each item's "name" in order.
    /// </summary>
    protected static string[] Names(JsonElement list) => list.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("name").GetString()).ToArray();

    /// <summary>
    /// A staff with its own category, post and department; the ID number gives 1990-03-07 and male.
    /// </summary>
    protected async Task<Dictionary<string, object>> StaffBody(string name, string cardNo = "110101199003074518", object extra = null)
    {
        // Each call creates a new category, post and department, so two staff built from separate
        // calls never share them.
        var staff = new Dictionary<string, object>
        {
            ["name"] = name,
            ["cardNo"] = cardNo,
            ["staffCategoryId"] = await Create("staff-category", new { name = "管理人员", no = "1" }),
            ["postId"] = await Create("post-info", new { name = "电工", no = "2" }),
            ["departmentInfoId"] = await Create("department-info", new { name = "一分部", no = "3" }),
            ["inTime"] = "2026-03-01T08:00:00",
            ["nation"] = "汉",
            ["phoneNo"] = "13800000000",
            ["imgFileModel"] = new { fileName = "photo.jpg", fileToken = "photo" },
            ["cardNoImgs"] = new[] { new { fileName = "card.jpg", fileToken = "card" } }
        };
        // Each public property of extra is written under its exact name. The dictionary is
        // case-sensitive, so new { teamInfoId = x } adds a key, while new { Name = "x" } adds a
        // second key instead of replacing "name".
        foreach (var property in extra?.GetType().GetProperties() ?? [])
        {
            staff[property.Name] = property.GetValue(extra);
        }
        return staff;
    }

    protected async Task<string> CreateStaff(string name, string cardNo = "110101199003074518", object extra = null)
        => await Create("staff-info", await StaffBody(name, cardNo, extra));

    /// <summary>
    /// The clients and the host are closed first so the database file is released before the folder
    /// is deleted.
    /// </summary>
    public void Dispose()
    {
        Client.Dispose();
        Anonymous.Dispose();
        Factory.Dispose();
        Directory.Delete(_folder, true);
    }
}
