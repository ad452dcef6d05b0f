/*
 * Exercises the staff and in/out record endpoints over HTTP. Staff are created through the base
 * class helpers, which supply default related records, a photo and an entry time. The tests check
 * several things: birthday and sex derived from the ID number, refusal of unreadable numbers,
 * related names on reads, list filters, the anonymous mobile card, and how batch in/out records
 * move a staff's state. One test writes to the database context directly to seed a record that the
 * shown calls do not create.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Zalvotia.Ics.StaffManagement.BaseInfo;
using Zalvotia.Ics.StaffManagement.EntityFrameworkCore;

namespace Zalvotia.Ics.StaffManagement.Tests;

public class StaffInfoTests : ApiTest
{
    [Fact]
    public async Task Create_takes_birthday_and_sex_from_the_id_number_and_records_the_entry()
    {
        // In this ID number format, digits 7 to 14 are the birth date and the parity of the 17th
        // digit gives the sex. Here those are 19951230 and 2 (even), so birthday 1995-12-30 and
        // sex false.
        var id = await CreateStaff("李四", "110101199512304528");

        var staff = await Get($"api/app/staff-info/{id}");
        Assert.Equal("1995-12-30T00:00:00", staff.GetProperty("birthday").GetString());
        Assert.False(staff.GetProperty("sex").GetBoolean());
        // State 0 means in. Creating a staff also records an entry at its entry time, so exactly
        // one in-record is expected.
        Assert.Equal(0, staff.GetProperty("currentInOutState").GetInt32());
        Assert.Equal("photo", staff.GetProperty("imgFileModel").GetProperty("fileToken").GetString());
        Assert.Equal("card", staff.GetProperty("cardNoImgs")[0].GetProperty("fileToken").GetString());
        var record = Assert.Single((await Get($"api/app/staff-in-out-record?StaffInfoId={id}")).GetProperty("items").EnumerateArray());
        Assert.Equal(0, record.GetProperty("inOutState").GetInt32());
        Assert.Equal("2026-03-01T08:00:00", record.GetProperty("inOrOutTime").GetString());
    }

    /// <summary>
    /// The first number has month 13. The second has X in the 17th place, where only the last
    /// character may be X.
    /// </summary>
    [Theory]
    [InlineData("110101199013074518")]
    [InlineData("1101011990030745X8")]
    public async Task An_unreadable_id_number_is_refused_with_the_helpers_message(string cardNo)
    {
        // Expects a 403 whose message quotes the number. The empty list afterwards shows that
        // nothing was saved.
        var error = await Send(HttpMethod.Post, "api/app/staff-info", await StaffBody("李四", cardNo), HttpStatusCode.Forbidden);
        Assert.Contains(cardNo, error.GetProperty("error").GetProperty("message").GetString());
        Assert.Empty((await Get("api/app/staff-info/all-list")).GetProperty("items").EnumerateArray());
    }

    [Fact]
    public async Task Get_names_the_related_records_update_rereads_the_id_number_delete_removes()
    {
        var team = await Create("team-info", new { name = "一班" });
        var education = await Create("education", new { name = "本科", no = "1" });
        // StaffBody returns a mutable body whose defaults give the category, department and post
        // checked below; the team and the education are added here.
        var body = await StaffBody("李四", "110101199512304528", new { teamInfoId = team, educationId = education });
        var id = await Create("staff-info", body);

        var staff = await Get($"api/app/staff-info/{id}");
        Assert.Equal(["管理人员", "一分部", "电工", "一班", "本科"],
            new[] { "staffCategoryName", "departmentInfoName", "postName", "teamName", "educationName" }.Select(p => staff.GetProperty(p).GetString()));
        // Same birthday rule as the export test: before 30 December, the current year minus 1996,
        // otherwise minus 1995.
        Assert.Equal(DateTime.Today.Year - (DateTime.Today < new DateTime(DateTime.Today.Year, 12, 30) ? 1996 : 1995), staff.GetProperty("age").GetInt32());

        // Changing only the ID number on update recomputes birthday and sex. Here 19800101 with
        // 17th digit 3 (odd) gives sex true, and the photo token is kept.
        body["cardNo"] = "110101198001011234";
        await Put($"api/app/staff-info/{id}", body);
        staff = await Get($"api/app/staff-info/{id}");
        Assert.Equal("1980-01-01T00:00:00", staff.GetProperty("birthday").GetString());
        Assert.True(staff.GetProperty("sex").GetBoolean());
        Assert.Equal("photo", staff.GetProperty("imgFileModel").GetProperty("fileToken").GetString());

        await Send(HttpMethod.Delete, $"api/app/staff-info/{id}");
        // After the delete, the same id answers 404.
        await Send(HttpMethod.Get, $"api/app/staff-info/{id}", expected: HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Lists_filter_and_name_the_related_records()
    {
        await CreateStaff("李四");
        var leaving = await CreateStaff("王五", extra: new { inTime = "2026-05-01T08:00:00" });
        // Only the second staff leaves, and its entry time is later than the default one.
        await Post("api/app/staff-in-out-record/in-out-records", new { staffInfoIds = new[] { leaving }, inOutState = 1, inOrOutTime = "2026-06-01T00:00:00" });

        var page = await Get("api/app/staff-info?Name=李");
        Assert.Equal(["李四"], Names(page));
        Assert.Equal("电工", page.GetProperty("items")[0].GetProperty("postName").GetString());
        Assert.Equal("一分部", page.GetProperty("items")[0].GetProperty("departmentInfoName").GetString());
        Assert.Equal("管理人员", page.GetProperty("items")[0].GetProperty("staffCategoryName").GetString());
        // OutHide drops staff who are currently out.
        Assert.Equal(["李四"], Names(await Get("api/app/staff-info?OutHide=true")));
        Assert.Equal(["王五"], Names(await Get("api/app/staff-info?CurrentInOutState=1")));
        // InTimes is a two-value range on entry time, and only the second staff's entry falls
        // inside it.
        Assert.Equal(["王五"], Names(await Get("api/app/staff-info?InTimes=2026-04-01&InTimes=2026-06-01")));
        // Empty range values are ignored instead of filtering every staff out.
        Assert.Equal(2, (await Get("api/app/staff-info?InTimes=&InTimes=")).GetProperty("totalCount").GetInt32());

        // Sorting takes a member path. Descending by name with a single result is expected to
        // return the second staff.
        Assert.Equal(["王五"], Names(await Get("api/app/staff-info/list-async_20250915?Sorting=staffInfo.name desc&MaxResultCount=1")));
        Assert.Equal(2, (await Get("api/app/staff-info/all-list")).GetProperty("items").GetArrayLength());
        var excel = await Get("api/app/staff-info/excel-list?Name=王");
        Assert.Equal("电工", Assert.Single(excel.EnumerateArray()).GetProperty("postName").GetString());
        // The setting value comes back as plain text, not JSON.
        var response = await Client.GetAsync("api/app/staff-info/setting-value?settingName=App.Title");
        Assert.Equal("人员管理", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task The_mobile_staff_card_answers_anyone()
    {
        // The company is written straight to the database so that the department has one to link
        // to. The scope is disposed before any request is made.
        var company = new CompanyInfo { Id = Guid.NewGuid(), Name = "一公司" };
        using (var scope = Factory.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<StaffManagementDbContext>();
            db.CompanyInfos.Add(company);
            db.SaveChanges();
        }
        var department = await Create("department-info", new { name = "二分部", no = "4", companyInfoId = company.Id });
        var id = await CreateStaff("李四", extra: new { departmentInfoId = department, isHasCard = true, hasCardCategoryName = "电工证", hasCardNo = "D-1", bloodType = "A" });

        // The anonymous client sends no credentials, yet the no-permission endpoint still answers
        // 200.
        var response = await Anonymous.GetAsync($"api/app/staff-info/{id}/no-permission");
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var card = System.Text.Json.JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        // ToDictionary throws on a repeated label, so each card label must be unique.
        var labels = card.GetProperty("staffInfos").EnumerateArray().ToDictionary(i => i.GetProperty("label").GetString(), i => i.GetProperty("desc").GetString());
        Assert.Equal("男", labels["性别"]);
        Assert.Equal("一公司", labels["单位名称"]);
        Assert.Equal("二分部", labels["部门名称"]);
        Assert.Equal("D-1", labels["电工证"]);
        Assert.Equal("在场", labels["进出场状态"]);
        Assert.Equal("2026-03-01", labels["进场时间"]);
        // Health entries, in order: name, age as the plain year difference from 1990, blood type,
        // and a null fourth value.
        Assert.Equal(["李四", (DateTime.Now.Year - 1990).ToString(), "A", null],
            card.GetProperty("healthInfos").EnumerateArray().Select(i => i.GetProperty("desc").GetString()));
        Assert.Equal("photo", card.GetProperty("imgFileModel").GetProperty("fileToken").GetString());
        Assert.True(card.GetProperty("safeInfo").GetBoolean());
        Assert.False(card.GetProperty("teamTrainingInfo").GetBoolean());

        // Deleting the department leaves the card with an empty department name instead of an
        // error.
        await Send(HttpMethod.Delete, $"api/app/department-info/{department}");
        card = await Get($"api/app/staff-info/{id}/no-permission");
        Assert.Equal("", card.GetProperty("staffInfos").EnumerateArray().Single(i => i.GetProperty("label").GetString() == "部门名称").GetProperty("desc").GetString());
    }

    [Fact]
    public async Task Batch_in_and_leavingchange_the_staffs_state_and_time()
    {
        var ids = new[] { await CreateStaff("李四"), await CreateStaff("王五") };

        // State 1 means out. Each staff gets this outTime and a second record next to its entry
        // record.
        await Post("api/app/staff-in-out-record/in-out-records", new { staffInfoIds = ids, inOutState = 1, inOrOutTime = "2026-06-01T17:00:00" });
        foreach (var id in ids)
        {
            var staff = await Get($"api/app/staff-info/{id}");
            Assert.Equal(1, staff.GetProperty("currentInOutState").GetInt32());
            Assert.Equal("2026-06-01T17:00:00", staff.GetProperty("outTime").GetString());
            Assert.Equal(2, (await Get($"api/app/staff-in-out-record?StaffInfoId={id}")).GetProperty("totalCount").GetInt32());
        }
        // The range ..1 takes only the first staff, who re-enters: state returns to 0 and inTime
        // moves to the new time.
        await Post("api/app/staff-in-out-record/in-out-records", new { staffInfoIds = ids[..1], inOutState = 0, inOrOutTime = "2026-07-01T08:00:00" });
        var back = await Get($"api/app/staff-info/{ids[0]}");
        Assert.Equal(0, back.GetProperty("currentInOutState").GetInt32());
        Assert.Equal("2026-07-01T08:00:00", back.GetProperty("inTime").GetString());
    }

    [Fact]
    public async Task In_leavingrecords_crud()
    {
        // The staff id is a fresh Guid with no staff behind it, and records are still stored for
        // it.
        var staff = Guid.NewGuid();
        var id = await Create("staff-in-out-record", new { staffInfoId = staff, inOutState = 0, inOrOutTime = "2026-01-01T08:00:00" });
        await Create("staff-in-out-record", new { staffInfoId = Guid.NewGuid(), inOutState = 0, inOrOutTime = "2026-01-01T08:00:00" });
        await Put($"api/app/staff-in-out-record/{id}", new { staffInfoId = staff, inOutState = 1, inOrOutTime = "2026-01-02T08:00:00" });

        Assert.Equal(1, (await Get($"api/app/staff-in-out-record/{id}")).GetProperty("inOutState").GetInt32());
        // The filter by staff id returns only the record updated above, not the other staff's
        // record.
        Assert.Equal(id, Assert.Single((await Get($"api/app/staff-in-out-record?StaffInfoId={staff}")).GetProperty("items").EnumerateArray()).GetProperty("id").GetString());
        Assert.Equal(2, (await Get("api/app/staff-in-out-record/all-list")).GetProperty("items").GetArrayLength());
        await Send(HttpMethod.Delete, $"api/app/staff-in-out-record/{id}");
        Assert.Single((await Get("api/app/staff-in-out-record/all-list")).GetProperty("items").EnumerateArray());
    }
}
