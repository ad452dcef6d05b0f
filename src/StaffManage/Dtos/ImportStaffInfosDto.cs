/*
 * Staff import request: the uploaded Excel's file token, which field matches existing staff, and
 * photo entries tagged by an ImportKeyField string. CardNoImgs and ImgFileModel have the types
 * StaffInfo's SetCardNoImgs and SetStaffImgInfo store as JSON.
 */
using Zalvotia.Ics.StaffManagement.FileManage;

namespace Zalvotia.Ics.StaffManagement.StaffManage.Dtos;

/// <summary>
/// 导入人员
/// </summary>
public class ImportStaffInfosDto
{
    /// <summary>
    /// 已上传到临时文件的 Excel
    /// </summary>
    public FileInfoModel ExcelFileInfo { get; set; }

    /// <summary>
    /// 按哪一列匹配已有人员：姓名、手机号或身份证号
    /// </summary>
    public string ImportKey { get; set; }

    /// <summary>
    /// Defaults to an empty list, so a request without photos has no entries rather than null.
    /// </summary>
    public List<UploadStaffFolderImages> uploadStaffFolderImages { get; set; } = [];
}

/// <summary>
/// 按导入键对应的人员照片
/// </summary>
public class UploadStaffFolderImages
{
    public string ImportKeyField { get; set; }

    public List<FileInfoModel> CardNoImgs { get; set; }

    public FileInfoModel ImgFileModel { get; set; }
}
