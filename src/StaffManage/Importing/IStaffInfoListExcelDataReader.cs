/*
 * Contract for parsing an uploaded Excel file's raw bytes into staff import records; ABP registers
 * each implementing class as transient.
 */
using System.Collections.Generic;
using Volo.Abp.DependencyInjection;

namespace Zalvotia.Ics.StaffManagement.StaffManage.Importing;

public interface IStaffInfoListExcelDataReader : ITransientDependency
{
    List<ImportStaffInfoDto> GetStaffInfosFromExcel(byte[] fileBytes);
}
