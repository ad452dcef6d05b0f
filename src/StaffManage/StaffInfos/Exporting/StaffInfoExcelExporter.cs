/*
 * Builds an .xlsx workbook named 人员数据.xlsx that lists staff, using the base class
 * CreateExcelPackage. That method receives a callback that fills the workbook, and it returns a
 * FileInfoModel for the result. The temp blob container is passed to the base. The callback
 * creates a single sheet named StaffInfo and writes fifteen headers with their widths. AddObjects
 * then writes one row per StaffInfoDto, with one selector per column. Headers and selectors are
 * matched only by position, so a new column must be added at the same place in both lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvotia.Ics.StaffManagement.DataExporting.Excel;
using Zalvotia.Ics.StaffManagement.FileManage;
using Zalvotia.Ics.StaffManagement.StaffManage.Dtos;
using NPOI.XSSF.UserModel;
using Volo.Abp.BlobStoring;

namespace Zalvotia.Ics.StaffManagement.StaffManage.StaffInfos.Exporting;

public class StaffInfoExcelExporter : NpoiExcelExporterBase, IStaffInfoExcelExporter
{
    private readonly IBlobContainer<TempFileSystemBlobContainer> _tempBlobContainer;


    public StaffInfoExcelExporter(IBlobContainer<TempFileSystemBlobContainer> tempBlobContainer) : base(tempBlobContainer)
    {
        _tempBlobContainer = tempBlobContainer;
    }

    public virtual async Task<FileInfoModel> ExportToFile(List<StaffInfoDto> staffInfoSources)
    {
        return await CreateExcelPackage("人员数据.xlsx", excelPackage =>
        {
            var sheet = excelPackage.CreateSheet("StaffInfo");
            // The header order here must match the selector order in AddObjects below, fifteen
            // entries each. The address column is widest at 10240, nation is 7680, and the rest
            // are 5120.
            var headers = new List<ExcelHeaderModel>
            {
                new ExcelHeaderModel()
                {
                    HeaderText = "人员编码",
                    HeaderWidth = 5120
                },
new ExcelHeaderModel()
                {
                    HeaderText = "姓名",
                    HeaderWidth = 5120
                },
new ExcelHeaderModel()
                {
                    HeaderText = "性别",
                    HeaderWidth = 5120
                },
                new ExcelHeaderModel()
                {
                    HeaderText = "身份证号码",
                    HeaderWidth = 5120
                },
                new ExcelHeaderModel()
                {
                    HeaderText = "民族",
                    HeaderWidth =7680
                },
new ExcelHeaderModel()
                {
                    HeaderText = "出生年月",
                    HeaderWidth = 5120
                },
new ExcelHeaderModel()
                {
                    HeaderText = "年龄",
                    HeaderWidth = 5120
                },
                new ExcelHeaderModel()
                {
                    HeaderText = "家庭住址",
                    HeaderWidth = 10240
                },
                new ExcelHeaderModel()
                {
                    HeaderText = "手机号",
                    HeaderWidth =5120
                },
new ExcelHeaderModel()
                {
                    HeaderText = "岗位",
                    HeaderWidth = 5120
                },
                new ExcelHeaderModel()
                {
                    HeaderText = "部门",
                    HeaderWidth = 5120
                },
new ExcelHeaderModel()
                {
                    HeaderText = "人员种类",
                    HeaderWidth = 5120
                },
new ExcelHeaderModel()
                {
                    HeaderText = "进出场状态",
                    HeaderWidth = 5120
                },
new ExcelHeaderModel()
                {
                    HeaderText = "进场时间",
                    HeaderWidth = 5120
                },
new ExcelHeaderModel()
                {
                    HeaderText = "出场时间",
                    HeaderWidth = 5120
                }
            };
            // Headers go in before the data rows, which AddObjects starts writing from row index
            // 2.
            AddHeader(sheet, headers);
            // Sex true prints 男 and false prints 女. Age is blank whenever Birthday is null, even
            // if Age holds a value. Any state other than In prints 出场. Dates print as yyyy-MM-dd,
            // and taking .Date on OutTime does not change that output.
            AddObjects(sheet, 2, staffInfoSources,
                _ => _.Code,
                _ => _.Name,
                _ => _.Sex ? "男" : "女",
                _ => _.CardNo,
                _ => _.Nation,
                _ => _.Birthday == null ? "" : _.Birthday.Value.ToString("yyyy-MM-dd"),
                _ => _.Birthday == null ? "" : _.Age,
                _ => _.Address,
                _ => _.PhoneNo,
                _ => _.PostName,
                _ => _.DepartmentInfoName,
                _=>_.StaffCategoryName,
                _ => _.CurrentInOutState == InOutState.In ? "在场" : "出场",
                _ => _.InTime == null ? "" : _.InTime.Value.ToString("yyyy-MM-dd"),
                _ => _.OutTime == null ? "" : _.OutTime.Value.Date.ToString("yyyy-MM-dd")
                );


        });
    }
}
