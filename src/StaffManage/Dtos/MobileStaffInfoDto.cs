/*
 * Mobile card for one person: name, photo file, Label and Desc pairs for personal and health
 * details, and three yes/no flags. StaffInfoKey is a generic pair, so showing another field needs
 * no new DTO property.
 */
using Zalvotia.Ics.StaffManagement.FileManage;

namespace Zalvotia.Ics.StaffManagement.StaffManage.Dtos;

/// <summary>
/// 移动端人员卡片
/// </summary>
public class MobileStaffInfoDto
{
    public string Name { get; set; }

    public FileInfoModel ImgFileModel { get; set; }

    /// <summary>
    /// 人员信息
    /// </summary>
    public List<StaffInfoKey> StaffInfos { get; set; }

    /// <summary>
    /// 健康信息
    /// </summary>
    public List<StaffInfoKey> HealthInfos { get; set; }

    public bool SafeInfo { get; set; }

    public bool TeamTrainingInfo { get; set; }

    public bool TchDiscInfo { get; set; }
}

public class StaffInfoKey
{
    public string Label { get; set; }

    public string Desc { get; set; }
}
