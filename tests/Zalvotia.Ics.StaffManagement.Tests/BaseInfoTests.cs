/*
 * Checks the base-data services over HTTP. A shared routine creates three records, pages them with
 * a name filter and sorting, lists them all, updates one and deletes one, and each service test
 * runs it. Other tests cover filters by category, the lookup of an id by number, refusal of calls
 * without a token, and 404 replies for unknown ids. Each test runs on its own empty database, so
 * the counts start from zero.
 */
using System.Net;
using System.Net.Http.Json;

namespace Zalvotia.Ics.StaffManagement.Tests;

public class BaseInfoTests : ApiTest
{
    /// <summary>
    /// Create two, page with a filter (sorted, one a page), all list, update, delete.
    /// </summary>
    private async Task<(string First, string Second)> CreatePageUpdateDelete(string service, object extra = null)
    {
        // When extra is given it becomes a nested "extra" property in the JSON body, not fields
        // merged beside name and no.
        object Body(string name, string no) => extra == null ? new { name, no } : new { name, no, extra };
        var first = await Create(service, Body("甲一", "01"));
        var second = await Create(service, Body("甲二", "02"));
        // "乙" does not contain "甲", so the name filter below leaves it out while the all-list
        // counts it.
        await Create(service, Body("乙", "03"));

        // Name=甲 matches 甲一 (No 01) and 甲二 (No 02), so totalCount is 2. Sorting by No descending
        // puts 02 first, and MaxResultCount=1 keeps only 甲二, which shows totalCount is counted
        // before paging.
        var page = await Get($"api/app/{service}?Name=甲&Sorting=No desc&MaxResultCount=1");
        Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
        Assert.Equal(["甲二"], Names(page));
        // The all-list route takes no filter: all 3 records come back.
        Assert.Equal(3, (await Get($"api/app/{service}/all-list")).GetProperty("items").GetArrayLength());

        // The update body keeps No "01" and sends no extra, so later lookups by number still find
        // the first record.
        await Put($"api/app/{service}/{first}", new { name = "甲改", no = "01" });
        Assert.Equal("甲改", (await Get($"api/app/{service}/{first}")).GetProperty("name").GetString());
        await Send(HttpMethod.Delete, $"api/app/{service}/{second}");
        // Three records minus the deleted second one leaves 2.
        Assert.Equal(2, (await Get($"api/app/{service}/all-list")).GetProperty("items").GetArrayLength());
        return (first, second);
    }

    [Fact]
    public Task StaffCategories() => CreatePageUpdateDelete("staff-category");

    [Fact]
    public Task Educations() => CreatePageUpdateDelete("education");

    [Fact]
    public Task CardCategories() => CreatePageUpdateDelete("has-card-category");

    [Fact]
    public async Task DepartmentCategories_and_id_by_number()
    {
        var (first, _) = await CreatePageUpdateDelete("department-category");
        // The reply is a bare JSON string holding the id; "01" still belongs to the first record
        // because the update kept that number.
        Assert.Equal(first, (await Post("api/app/department-category/query-id-by-no?no=01")).GetString());
    }

    [Fact]
    public async Task Posts_filtered_by_staff_category()
    {
        // The routine's posts carry no staffCategoryId, so filtering by the new category returns
        // only the post that was created with it.
        await CreatePageUpdateDelete("post-info");
        var category = await Create("staff-category", new { name = "作业人员", no = "9" });
        await Create("post-info", new { name = "焊工", no = "9", staffCategoryId = category });
        Assert.Equal(["焊工"], Names(await Get($"api/app/post-info?StaffCategoryId={category}")));
    }

    [Fact]
    public async Task Departments_filtered_and_listed_by_category()
    {
        await CreatePageUpdateDelete("department-info");
        var category = await Create("department-category", new { name = "施工单位", no = "A" });
        await Create("department-info", new { name = "一分部", no = "B", departmentCategoryId = category });
        // The same category filter is checked through the paged list and through the
        // all-list-by-category-id route, which takes the id as a query parameter.
        Assert.Equal(["一分部"], Names(await Get($"api/app/department-info?DepartmentCategoryId={category}")));
        Assert.Equal(["一分部"], Names(await Get($"api/app/department-info/all-list-by-category-id?departmentCategoryId={category}")));
    }

    [Fact]
    public async Task Anonymous_call_of_a_guarded_method_is_refused()
    {
        // No token at all, so the expected status is 401 rather than 403, and the body must still
        // hold the "error" wrapper.
        var response = await Anonymous.GetAsync("api/app/staff-category");
        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Contains("\"error\"", await response.Content.ReadAsStringAsync());
        // Each body is well-formed so the call reaches the method's guard; inOutState 1 is Out.
        Assert.Equal(HttpStatusCode.Unauthorized, (await Anonymous.PostAsJsonAsync("api/app/staff-info/import-create-or-update-staff-infos", new { importKey = "姓名" })).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Anonymous.PostAsJsonAsync("api/app/staff-in-out-record/in-out-records", new { staffInfoIds = new[] { Guid.NewGuid() }, inOutState = 1 })).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Anonymous.PostAsJsonAsync("api/app/team-info/setting-team-staffs", new { teamId = Guid.NewGuid(), staffIds = Array.Empty<Guid>() })).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Anonymous.PostAsJsonAsync("api/app/team-info/setting-team-work-area", new { workAreaId = Guid.NewGuid(), teamIds = Array.Empty<Guid>() })).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Anonymous.GetAsync("api/app/staff-in-out-record/all-list")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Anonymous.GetAsync("api/app/staff-info/all-list")).StatusCode);
    }

    [Fact]
    public async Task Unknown_id_answers_404()
    {
        // A random Guid matches no education, so the reply is 404 with a non-empty message.
        var error = await Send(HttpMethod.Get, $"api/app/education/{Guid.NewGuid()}", expected: HttpStatusCode.NotFound);
        Assert.NotEmpty(error.GetProperty("error").GetProperty("message").GetString());
        // No department category has the number "none", so the lookup by number answers 404 too.
        await Send(HttpMethod.Post, "api/app/department-category/query-id-by-no?no=none", expected: HttpStatusCode.NotFound);
        // An unknown team id gives 404 even though the staff list is empty.
        await Send(HttpMethod.Post, "api/app/team-info/setting-team-staffs", new { teamId = Guid.NewGuid(), staffIds = Array.Empty<Guid>() }, HttpStatusCode.NotFound);
    }
}
