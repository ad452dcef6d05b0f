/*
 * Covers work areas and teams through the HTTP API: create, update, delete, filtered pages, and
 * the two assignment endpoints. An assignment call replaces the whole set. Teams or staff left out
 * of the new list are released, while teams that belong to another area are left untouched. Staff
 * created with the base class helper are linked to teams to show the nested staff list and the
 * team name on a staff record.
 */
using System.Text.Json;

namespace Zalvotia.Ics.StaffManagement.Tests;

public class TeamAndWorkAreaTests : ApiTest
{
    [Fact]
    public async Task Work_areas_crud_and_filtered_page()
    {
        var north = await Create("work-area", new { name = "北区", picName = "张三", safetyerName = "赵安" });
        var south = await Create("work-area", new { name = "南区", picName = "李四" });
        // Update sends the full body; here it adds a safety officer to the second area.
        await Put($"api/app/work-area/{south}", new { name = "南区", picName = "李四", safetyerName = "钱安" });

        Assert.Equal("钱安", (await Get($"api/app/work-area/{south}")).GetProperty("safetyerName").GetString());
        // PicName and SafetyerName match on part of the text.
        Assert.Equal(["北区"], Names(await Get("api/app/work-area?PicName=张")));
        Assert.Equal(["南区"], Names(await Get("api/app/work-area?SafetyerName=钱")));
        await Send(HttpMethod.Delete, $"api/app/work-area/{north}");
        Assert.Equal(["南区"], Names(await Get("api/app/work-area/all-list")));
    }

    [Fact]
    public async Task Teams_crud_and_page_with_their_staff()
    {
        var first = await Create("team-info", new { name = "一班", leadName = "张三", dayPayStandard = 300.5m });
        var second = await Create("team-info", new { name = "二班" });
        await Put($"api/app/team-info/{second}", new { name = "二班", techName = "王工" });
        // Staff joined to the first team appear nested in that team's page item.
        await CreateStaff("李四", extra: new { teamInfoId = first });

        Assert.Equal("王工", (await Get($"api/app/team-info/{second}")).GetProperty("techName").GetString());
        var page = await Get("api/app/team-info?LeadName=张");
        Assert.Equal(["一班"], Names(page));
        // Only the first team carries the LeadName that matches, so its item is the one holding
        // the nested staff.
        Assert.Equal(["李四"], page.GetProperty("items")[0].GetProperty("staffs").EnumerateArray().Select(s => s.GetProperty("name").GetString()));
        await Send(HttpMethod.Delete, $"api/app/team-info/{second}");
        Assert.Equal(["一班"], Names(await Get("api/app/team-info/all-list")));
    }

    [Fact]
    public async Task Setting_a_work_areas_teams_assigns_and_releases()
    {
        var area = await Create("work-area", new { name = "北区" });
        var other = await Create("work-area", new { name = "南区" });
        var teams = new[] { await Create("team-info", new { name = "一班" }), await Create("team-info", new { name = "二班" }) };
        var elsewhere = await Create("team-info", new { name = "三班" });
        // The third team belongs to the other area first, so the later calls can show that they
        // leave it alone.
        await Post("api/app/team-info/setting-team-work-area", new { workAreaId = other, teamIds = new[] { elsewhere } });

        // Passing both teams assigns them to the area, so its teamCount becomes 2.
        await Post("api/app/team-info/setting-team-work-area", new { workAreaId = area, teamIds = teams });
        Assert.Equal(2, (await Get("api/app/work-area?Name=北区")).GetProperty("items")[0].GetProperty("teamCount").GetInt32());
        // Order() sorts the names before comparing, so the listing order does not matter.
        Assert.Equal(["一班", "二班"], Names(await Get($"api/app/team-info/all-list-by-work-area-id?workAreaId={area}")).Order());

        // Passing only the first team releases the second one, whose workAreaId becomes null. The
        // other area's team keeps its area.
        await Post("api/app/team-info/setting-team-work-area", new { workAreaId = area, teamIds = teams[..1] });
        Assert.Equal(1, (await Get("api/app/work-area?Name=北区")).GetProperty("items")[0].GetProperty("teamCount").GetInt32());
        Assert.Equal(JsonValueKind.Null, (await Get($"api/app/team-info/{teams[1]}")).GetProperty("workAreaId").ValueKind);
        Assert.Equal(other, (await Get($"api/app/team-info/{elsewhere}")).GetProperty("workAreaId").GetString());
    }

    [Fact]
    public async Task Setting_a_teams_staff_assigns_and_releases()
    {
        var team = await Create("team-info", new { name = "一班" });
        var staffs = new[] { await CreateStaff("李四"), await CreateStaff("王五") };

        // Both staff join the team, so the team lists two staff and each staff shows the team
        // name.
        await Post("api/app/team-info/setting-team-staffs", new { teamId = team, staffIds = staffs });
        Assert.Equal(2, (await Get("api/app/team-info")).GetProperty("items")[0].GetProperty("staffs").GetArrayLength());
        Assert.Equal("一班", (await Get($"api/app/staff-info/{staffs[1]}")).GetProperty("teamName").GetString());

        // Sending only the first staff releases the second from the team.
        await Post("api/app/team-info/setting-team-staffs", new { teamId = team, staffIds = staffs[..1] });
        Assert.Equal(["李四"], (await Get("api/app/team-info")).GetProperty("items")[0].GetProperty("staffs").EnumerateArray().Select(s => s.GetProperty("name").GetString()));
        // A released staff's teamName reads as an empty string, not null.
        Assert.Equal("", (await Get($"api/app/staff-info/{staffs[1]}")).GetProperty("teamName").GetString());
    }
}
