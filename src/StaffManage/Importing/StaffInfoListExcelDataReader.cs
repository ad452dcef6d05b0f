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
        if (IsRowEmpty(worksheet, row))
        {
            return null;
        }

        var exceptionMessage = new StringBuilder();
        var stackInfo = new ImportStaffInfoDto();

        try
        {
            stackInfo.ExcelRowIndex = row + 1;
            stackInfo.Name = GetRequiredValueFromRowOrNull(worksheet, row, 0, "Name", exceptionMessage);//姓名

            stackInfo.No = GetNotRequiredValueFromRowOrNull(worksheet, row, 1, "No", exceptionMessage);//许可号

            stackInfo.StaffCategoryName = GetRequiredValueFromRowOrNull(worksheet, row, 2, "StaffCategoryName", exceptionMessage);//人员类型

            stackInfo.IsThreePerson = GetNotRequiredValueFromRowOrNull(worksheet, row, 3, "IsThreePerson", exceptionMessage)=="是";//三人伴同

            stackInfo.PostName = GetRequiredValueFromRowOrNull(worksheet, row, 4, "PostName", exceptionMessage);//岗位


            stackInfo.IsHasCard = GetNotRequiredValueFromRowOrNull(worksheet, row, 5, "IsHasCard", exceptionMessage) == "是";
            stackInfo.HasCardCategoryName = GetNotRequiredValueFromRowOrNull(worksheet, row, 6, "HasCardCategoryName", exceptionMessage);
            stackInfo.HasCardNo = GetNotRequiredValueFromRowOrNull(worksheet, row, 7, "HasCardNo", exceptionMessage);
            stackInfo.TeamInfoName = GetNotRequiredValueFromRowOrNull(worksheet, row, 8, "TeamInfoName", exceptionMessage);//班组名称
            stackInfo.DepartmentInfoName = GetRequiredValueFromRowOrNull(worksheet, row, 9, "DepartmentInfoName", exceptionMessage);//部门名称

            stackInfo.CardNo = GetRequiredValueFromRowOrNull(worksheet, row, 10, "CardNo", exceptionMessage);//身份证
            if (DateTime.TryParse(GetRequiredValueFromRowOrNull(worksheet, row, 11, "InTime", exceptionMessage),out var inTime))
            {
                stackInfo.InTime = inTime;
            }//入职时间
            stackInfo.EducationName = GetNotRequiredValueFromRowOrNull(worksheet, row, 12, "EducationName", exceptionMessage);//学历
            stackInfo.Nation = GetRequiredValueFromRowOrNull(worksheet, row, 13, "Nation", exceptionMessage);//民族
            stackInfo.Address = GetNotRequiredValueFromRowOrNull(worksheet, row, 14, "Address", exceptionMessage);//家庭住址
            stackInfo.PhoneNo = GetRequiredValueFromRowOrNull(worksheet, row, 15, "PhoneNo", exceptionMessage);//手机号
            stackInfo.BloodType = GetNotRequiredValueFromRowOrNull(worksheet, row, 16, "BloodType", exceptionMessage);//血型
            stackInfo.Health = GetNotRequiredValueFromRowOrNull(worksheet, row, 17, "Health", exceptionMessage);//健康状况
            stackInfo.Pmh = GetNotRequiredValueFromRowOrNull(worksheet, row, 18, "Pmh", exceptionMessage);//既往病史
            stackInfo.BankCardNo = GetNotRequiredValueFromRowOrNull(worksheet, row, 19, "BankCardNo", exceptionMessage);//银行卡号
            stackInfo.Remark = GetNotRequiredValueFromRowOrNull(worksheet, row, 20, "Remark", exceptionMessage);//备注
        }
        catch (Exception exception)
        {
            exceptionMessage.Append(exception.Message);
        }

        stackInfo.Exception = exceptionMessage.ToString();

        return stackInfo;
    }
}
