/*
 * Turns the rows of an uploaded Excel workbook into ImportStaffInfoDto objects.
 * GetStaffInfosFromExcel hands the file bytes to the base ProcessExcelFile together with
 * ProcessExcelRow, which is called once per row. ProcessExcelRow reads fixed column positions 0 to
 * 20 into the DTO. Read problems are collected in a StringBuilder and stored on the DTO rather
 * than thrown, so the caller gets one result per non-blank row with its own error text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zalvotia.Ics.StaffManagement.DataExporting.Excel;
using Zalvotia.Ics.StaffManagement.Dto;
using NPOI.SS.UserModel;
using Volo.Abp.DependencyInjection;

namespace Zalvotia.Ics.StaffManagement.StaffManage.Importing;

public class StaffInfoListExcelDataReader : NpoiExcelImporterBase<ImportStaffInfoDto>, IStaffInfoListExcelDataReader, ITransientDependency
{
    public List<ImportStaffInfoDto> GetStaffInfosFromExcel(byte[] fileBytes)
    {
        return ProcessExcelFile(fileBytes, ProcessExcelRow, 1);
    }

    private ImportStaffInfoDto ProcessExcelRow(ISheet worksheet, int row)
    {
        // Blank rows give null rather than a DTO, so empty rows are not reported as missing their
        // required values.
        if (IsRowEmpty(worksheet, row))
        {
            return null;
        }

        // Every getter below receives this builder. Its text, plus any caught exception message,
        // becomes staffInfo.Exception.
        var exceptionMessage = new StringBuilder();
        var staffInfo = new ImportStaffInfoDto();

        try
        {
            // NPOI rows are zero-based, so adding 1 gives the row number the user sees in Excel.
            // For example, row 4 is shown as 5.
            staffInfo.ExcelRowIndex = row + 1;
            staffInfo.Name = GetRequiredValueFromRowOrNull(worksheet, row, 0, "Name", exceptionMessage);//姓名

            staffInfo.No = GetNotRequiredValueFromRowOrNull(worksheet, row, 1, "No", exceptionMessage);//许可号

            staffInfo.StaffCategoryName = GetRequiredValueFromRowOrNull(worksheet, row, 2, "StaffCategoryName", exceptionMessage);//人员类型

            // Only the exact text "是" gives true. A blank cell, a null or any other text gives
            // false. Column 5 below is read the same way.
            staffInfo.IsThreePerson = GetNotRequiredValueFromRowOrNull(worksheet, row, 3, "IsThreePerson", exceptionMessage)=="是";//三人伴同

            staffInfo.PostName = GetRequiredValueFromRowOrNull(worksheet, row, 4, "PostName", exceptionMessage);//岗位


            staffInfo.IsHasCard = GetNotRequiredValueFromRowOrNull(worksheet, row, 5, "IsHasCard", exceptionMessage) == "是";
            staffInfo.HasCardCategoryName = GetNotRequiredValueFromRowOrNull(worksheet, row, 6, "HasCardCategoryName", exceptionMessage);
            staffInfo.HasCardNo = GetNotRequiredValueFromRowOrNull(worksheet, row, 7, "HasCardNo", exceptionMessage);
            staffInfo.TeamInfoName = GetNotRequiredValueFromRowOrNull(worksheet, row, 8, "TeamInfoName", exceptionMessage);//班组名称
            staffInfo.DepartmentInfoName = GetRequiredValueFromRowOrNull(worksheet, row, 9, "DepartmentInfoName", exceptionMessage);//部门名称

            staffInfo.CardNo = GetRequiredValueFromRowOrNull(worksheet, row, 10, "CardNo", exceptionMessage);//身份证
            // A missing or unparsable date leaves InTime null. Parsing uses the current culture,
            // and a failed parse adds nothing to exceptionMessage here.
            if (DateTime.TryParse(GetRequiredValueFromRowOrNull(worksheet, row, 11, "InTime", exceptionMessage),out var inTime))
            {
                staffInfo.InTime = inTime;
            }//入职时间
            staffInfo.EducationName = GetNotRequiredValueFromRowOrNull(worksheet, row, 12, "EducationName", exceptionMessage);//学历
            staffInfo.Nation = GetRequiredValueFromRowOrNull(worksheet, row, 13, "Nation", exceptionMessage);//民族
            staffInfo.Address = GetNotRequiredValueFromRowOrNull(worksheet, row, 14, "Address", exceptionMessage);//家庭住址
            staffInfo.PhoneNo = GetRequiredValueFromRowOrNull(worksheet, row, 15, "PhoneNo", exceptionMessage);//手机号
            staffInfo.BloodType = GetNotRequiredValueFromRowOrNull(worksheet, row, 16, "BloodType", exceptionMessage);//血型
            staffInfo.Health = GetNotRequiredValueFromRowOrNull(worksheet, row, 17, "Health", exceptionMessage);//健康状况
            staffInfo.Pmh = GetNotRequiredValueFromRowOrNull(worksheet, row, 18, "Pmh", exceptionMessage);//既往病史
            staffInfo.BankCardNo = GetNotRequiredValueFromRowOrNull(worksheet, row, 19, "BankCardNo", exceptionMessage);//银行卡号
            staffInfo.Remark = GetNotRequiredValueFromRowOrNull(worksheet, row, 20, "Remark", exceptionMessage);//备注
        }
        catch (Exception exception)
        {
            // An exception from any getter stops the remaining columns from being read. Those
            // fields keep their defaults, but the row is still returned carrying the message.
            exceptionMessage.Append(exception.Message);
        }

        // Set on every returned row, so callers can check each row's errors individually.
        staffInfo.Exception = exceptionMessage.ToString();

        return staffInfo;
    }
}
