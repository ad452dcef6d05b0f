/*
 * Contract for writing a list of staff records into an Excel export, whose file description is
 * returned asynchronously as a FileInfoModel.
 */
using Zalvotia.Ics.StaffManagement.FileManage;
using Zalvotia.Ics.StaffManagement.StaffManage.Dtos;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalvotia.Ics.StaffManagement.StaffManage.StaffInfos.Exporting;

public interface IStaffInfoExcelExporter
{
    Task<FileInfoModel> ExportToFile(List<StaffInfoDto> staffInfoSources);
}
