/*
 * Base for Excel importers. ProcessExcelFile opens the uploaded bytes with NPOI, takes the first
 * sheet and hands each row index from startRow on to a caller-supplied row parser, keeping the
 * non-null results. Parsers read cells through the Get…FromRowOrNull helpers, which trim text,
 * turn blanks into null and, for required columns, append a message to a shared StringBuilder;
 * IsRowEmpty lets a parser return null for blank rows.
 */
using System.Text;
using NPOI.SS.UserModel;

namespace Zalvotia.Ics.StaffManagement.DataExporting.Excel;

/// <summary>
/// 导入 Excel：逐行读取第一个工作表
/// </summary>
public abstract class NpoiExcelImporterBase<TEntity>
{
    /// <summary>
    /// 从 startRow 行（从0开始）读到最后一行；读为 null 的行跳过
    /// </summary>
    public List<TEntity> ProcessExcelFile(byte[] fileBytes, Func<ISheet, int, TEntity> processExcelRow, int startRow)
    {
        using var stream = new MemoryStream(fileBytes);
        // WorkbookFactory detects the format from the bytes, so both .xls and .xlsx uploads open.
        var sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
        var entities = new List<TEntity>();
        // LastRowNum is a 0-based index and inclusive, hence <=: startRow 1 with data down to row
        // 3 parses rows 1, 2 and 3.
        for (var row = startRow; row <= sheet.LastRowNum; row++)
        {
            var entity = processExcelRow(sheet, row);
            if (entity != null)
            {
                entities.Add(entity);
            }
        }
        return entities;
    }

    protected bool IsRowEmpty(ISheet worksheet, int row)
        => worksheet.GetRow(row)?.Cells.All(cell => string.IsNullOrWhiteSpace(CellText(cell))) ?? true;

    /// <summary>
    /// 必填列：为空时在 exceptionMessage 中记下列名
    /// </summary>
    protected string GetRequiredValueFromRowOrNull(ISheet worksheet, int row, int column, string columnName, StringBuilder exceptionMessage)
    {
        var value = GetNotRequiredValueFromRowOrNull(worksheet, row, column, columnName, exceptionMessage);
        if (value == null)
        {
            // Messages accumulate across columns, so two blank required columns A and B give "A
            // 不能为空；B 不能为空；".
            exceptionMessage.Append($"{columnName} 不能为空；");
        }
        return value;
    }

    protected string GetNotRequiredValueFromRowOrNull(ISheet worksheet, int row, int column, string columnName, StringBuilder exceptionMessage)
    {
        // Whitespace-only text trims to empty and comes back as null, so the required check treats
        // it as missing.
        var text = CellText(worksheet.GetRow(row)?.GetCell(column))?.Trim();
        return string.IsNullOrEmpty(text) ? null : text;
    }

    /// <summary>
    /// 文本、数字单元格读为其文字；日期单元格读为 yyyy-MM-dd，带时间时加 HH:mm:ss
    /// </summary>
    private static string CellText(ICell cell)
        => cell?.CellType == CellType.Numeric && DateUtil.IsCellDateFormatted(cell) && cell.DateCellValue is { } date
            ? date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss")
            : cell?.ToString();
}
