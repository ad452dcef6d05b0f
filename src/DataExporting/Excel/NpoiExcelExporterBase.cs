/*
 * Base for Excel exporters built on NPOI. A subclass fills a new in-memory .xlsx workbook through
 * the creator callback, usually with AddHeader for row 0 and AddObjects for the data rows, and
 * CreateExcelPackage writes the bytes into the temporary blob container under a fresh token. The
 * returned FileInfoModel is what TempFileController's download endpoint takes back to fetch the
 * file.
 */
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Volo.Abp.BlobStoring;
using Zalvotia.Ics.StaffManagement.FileManage;

namespace Zalvotia.Ics.StaffManagement.DataExporting.Excel;

/// <summary>
/// 导出 Excel：生成的文件存入临时文件容器
/// </summary>
public abstract class NpoiExcelExporterBase(IBlobContainer<TempFileSystemBlobContainer> tempBlobContainer)
{
    protected async Task<FileInfoModel> CreateExcelPackage(string fileName, Action<XSSFWorkbook> creator)
    {
        // The token is a new Guid in N format, 32 hex digits without hyphens, and is also the blob
        // name.
        var file = new FileInfoModel
        {
            FileName = fileName,
            FileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            FileToken = Guid.NewGuid().ToString("N")
        };
        var workbook = new XSSFWorkbook();
        creator(workbook);
        using var stream = new MemoryStream();
        workbook.Write(stream);
        // The bytes are saved before returning, so the token can be downloaded as soon as the
        // caller has it.
        await tempBlobContainer.SaveAsync(file.FileToken, stream.ToArray());
        return file;
    }

    /// <summary>
    /// 表头写在第一行
    /// </summary>
    protected void AddHeader(ISheet sheet, List<ExcelHeaderModel> headers)
    {
        var row = sheet.CreateRow(0);
        for (var i = 0; i < headers.Count; i++)
        {
            row.CreateCell(i).SetCellValue(headers[i].HeaderText);
            if (headers[i].HeaderWidth.HasValue)
            {
                sheet.SetColumnWidth(i, headers[i].HeaderWidth.Value);
            }
        }
    }

    /// <summary>
    /// 每项一行，从第 startRowNumber 行（从1开始）写起
    /// </summary>
    protected void AddObjects<T>(ISheet sheet, int startRowNumber, IList<T> items, params Func<T, object>[] propertySelectors)
    {
        for (var i = 0; i < items.Count; i++)
        {
            // startRowNumber is 1-based: with 2 and three items, sheet rows 1, 2 and 3 are
            // written, just below the header in row 0.
            var row = sheet.CreateRow(startRowNumber - 1 + i);
            for (var j = 0; j < propertySelectors.Length; j++)
            {
                // A null selector result passes null through ?. instead of throwing.
                row.CreateCell(j).SetCellValue(propertySelectors[j](items[i])?.ToString());
            }
        }
    }
}
