namespace Zalvotia.Ics.StaffManagement.Dto;

/// <summary>
/// 导入行的基类：行号和该行的错误信息
/// </summary>
public class ImportBaseDto
{
    /// <summary>
    /// Excel 行号（从1开始）
    /// </summary>
    public int ExcelRowIndex { get; set; }

    public string? Exception { get; set; }

    public bool CanBeImported() => string.IsNullOrEmpty(Exception);
}
