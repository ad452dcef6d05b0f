/*
 * Drives the staff spreadsheet round trip through the HTTP API, building and reading workbooks
 * with NPOI. Export filters staff, writes a workbook to a temporary file, and returns a file
 * descriptor; the test then downloads the bytes with that descriptor. Import takes an uploaded
 * workbook plus the title of a key column and answers with a text summary. The Import helper fixes
 * the order of calls, because the import endpoint needs the descriptor that the upload returns.
 */
using System.Net.Http.Json;
using System.Text.Json;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Zalvotia.Ics.StaffManagement.Tests;

public class ExcelTests : ApiTest
{
    [Fact]
    public async Task Export_then_download_gives_the_matching_staff_under_the_header()
    {
        // The ID number sets the birthday that the export row must show. The second staff exists
        // only so that the name filter has something to exclude.
        var leaving = await CreateStaff("王五", "110101199512304528");
        await CreateStaff("李四");
        await Post("api/app/staff-in-out-record/in-out-records", new { staffInfoIds = new[] { leaving }, inOutState = 1, inOrOutTime = "2026-06-01T17:00:00" });
        // Looks up the leaving staff's department and deletes it, so the export runs for a staff
        // whose department record is gone. The test expects column 10 to be empty in that case.
        await Send(HttpMethod.Delete, $"api/app/department-info/{(await Get($"api/app/staff-info/{leaving}")).GetProperty("departmentInfoId").GetString()}");

        var file = await Get("api/app/staff-info/staff-infos-to-excel?Name=王");
        Assert.Equal("人员数据.xlsx", file.GetProperty("fileName").GetString());
        // Every property of the returned file descriptor is sent back as a query parameter to
        // fetch the bytes. GetString assumes that each of these values is a string.
        var query = string.Join("&", file.EnumerateObject().Select(p => $"{p.Name}={Uri.EscapeDataString(p.Value.GetString())}"));
        var sheet = new XSSFWorkbook(new MemoryStream(await Client.GetByteArrayAsync($"api/app/temp-file/download?{query}"))).GetSheetAt(0);

        // LastCellNum is one past the last used index, so 15 means header cells 0 to 14.
        Assert.Equal(15, sheet.GetRow(0).LastCellNum);
        Assert.Equal("人员编码", sheet.GetRow(0).GetCell(0).StringCellValue);
        Assert.Equal("出场时间", sheet.GetRow(0).GetCell(14).StringCellValue);
        // NPOI column widths are in 1/256 of a character, so 7680 / 256 = 30 characters.
        Assert.Equal(7680, sheet.GetColumnWidth(4));
        // LastRowNum is zero-based, so 1 means the header plus exactly one matching staff.
        Assert.Equal(1, sheet.LastRowNum);
        // The expected age is the year difference, reduced by one until the birthday on 30
        // December. On any earlier day of the year it is the current year minus 1996; on that day
        // itself it is the current year minus 1995.
        Assert.Equal(["王五", "女", "1995-12-30", (DateTime.Today.Year - (DateTime.Today < new DateTime(DateTime.Today.Year, 12, 30) ? 1996 : 1995)).ToString(), "", "出场", "2026-03-01", "2026-06-01"],
            new[] { 1, 2, 5, 6, 10, 12, 13, 14 }.Select(c => sheet.GetRow(1).GetCell(c).StringCellValue));
    }

    [Fact]
    public async Task Import_creates_updates_by_key_and_reports_bad_rows()
    {
        // Seeds the lookup records that the rows name by text. The existing staff shares row 2's
        // ID number, so that row must update it.
        var category = await Create("department-category", new { name = "施工单位", no = "A" });
        await Create("department-info", new { name = "二分部", no = "B", departmentCategoryId = category });
        await Create("post-info", new { name = "焊工", no = "P" });
        await Create("staff-category", new { name = "作业人员", no = "S" });
        await Create("education", new { name = "本科", no = "E" });
        var existing = await CreateStaff("李四", "110101199003074518");

        var workbook = new XSSFWorkbook();
        var sheet = workbook.CreateSheet();
        sheet.CreateRow(0).CreateCell(0).SetCellValue("姓名");
        Row(sheet, 1, ["赵六", "007", "作业人员", "是", "焊工", "否", null, null, null, "二分部", "110101200001011234", null, "本科", "汉", "上海", null]);
        // The entry time is a real date cell with a custom format, not text, so the import has to
        // read a numeric date. The test expects it back to the minute.
        sheet.GetRow(1).CreateCell(11).SetCellValue(new DateTime(2026, 5, 1, 8, 30, 0));
        sheet.GetRow(1).GetCell(11).CellStyle = workbook.CreateCellStyle();
        sheet.GetRow(1).GetCell(11).CellStyle.DataFormat = workbook.CreateDataFormat().GetFormat("yyyy/m/d h:mm");
        // The phone number is a numeric cell, yet it is expected back as the same digit string,
        // with no decimal part or exponent.
        sheet.GetRow(1).CreateCell(15).SetCellValue(13912345678);
        Row(sheet, 2, ["李四", "008", "作业人员", "否", "焊工", "否", null, null, null, "二分部", "110101199003074518", "2026-05-02", null, "汉", null, "13800000000"]);
        // Row 3 leaves the nation column empty. The report counts rows from 1 with the header
        // first, so this row is named as row 4, and only the other two rows count as imported.
        Row(sheet, 3, ["钱七", null, "作业人员", "否", "焊工", "否", null, null, null, "二分部", "110101200001011234", "2026-05-03", null, null, null, "13700000000"]);

        // The key is the ID-number column title. Row 2 matches the existing staff by that key and
        // updates it instead of adding a duplicate.
        var message = await Import(workbook, "身份证号");
        Assert.Equal("第4行数据：Nation 不能为空；</br>有2 条数据被成功导入！</br>", message);
        var created = (await Get("api/app/staff-info?Name=赵六")).GetProperty("items")[0];
        // The stored code is the sheet value with a prefix added in front.
        Assert.Equal("ABP007", created.GetProperty("code").GetString());
        Assert.Equal("13912345678", created.GetProperty("phoneNo").GetString());
        Assert.Equal("2026-05-01T08:30:00", created.GetProperty("inTime").GetString());
        Assert.True(created.GetProperty("isThreePerson").GetBoolean());
        var updated = await Get($"api/app/staff-info/{existing}");
        Assert.Equal(["作业人员", "ABP008"], new[] { updated.GetProperty("staffCategoryName").GetString(), updated.GetProperty("code").GetString() });
        // After the import, the uploaded temporary file is expected to be gone from the blob
        // folder.
        Assert.Empty(Directory.GetFiles(BlobFolder));
    }

    [Fact]
    public async Task Import_of_a_sheet_without_rows_says_so()
    {
        var workbook = new XSSFWorkbook();
        workbook.CreateSheet().CreateRow(0).CreateCell(0).SetCellValue("姓名");
        // A sheet with only a header gets this fixed message instead of a count summary.
        Assert.Equal("未读取到有效的客户信息数据！", await Import(workbook, "姓名"));
    }

    /// <summary>
    /// Writes string cells at their own column index. A null leaves the cell absent, so a column
    /// can be left blank.
    /// </summary>
    private static void Row(ISheet sheet, int index, string[] values)
    {
        var row = sheet.CreateRow(index);
        for (var i = 0; i < values.Length; i++)
        {
            if (values[i] != null)
            {
                row.CreateCell(i).SetCellValue(values[i]);
            }
        }
    }

    /// <summary>
    /// Serialises the workbook to memory and uploads it as the multipart field "file". It then
    /// passes the returned descriptor unchanged, together with the key, to the import endpoint. It
    /// returns the raw response text.
    /// </summary>
    private async Task<string> Import(XSSFWorkbook workbook, string importKey)
    {
        var stream = new MemoryStream();
        workbook.Write(stream);
        var content = new MultipartFormDataContent { { new ByteArrayContent(stream.ToArray()), "file", "staff.xlsx" } };
        var upload = await Client.PostAsync("api/app/temp-file/upload", content);
        var file = JsonDocument.Parse(await upload.Content.ReadAsStringAsync()).RootElement;
        var answer = await Client.PostAsJsonAsync("api/app/staff-info/import-create-or-update-staff-infos", new { excelFileInfo = file, importKey });
        return await answer.Content.ReadAsStringAsync();
    }
}
