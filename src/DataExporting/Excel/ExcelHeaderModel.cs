/*
 * Describes one spreadsheet column header: its text and an optional width.
 */
namespace Zalvotia.Ics.StaffManagement.DataExporting.Excel;

public class ExcelHeaderModel
{
    public string HeaderText { get; set; }

    public int? HeaderWidth { get; set; }
}
