namespace Zalvotia.Ics.StaffManagement.FileManage;

/// <summary>
/// 文件信息：FileToken 为文件在容器中的名称
/// </summary>
public class FileInfoModel
{
    public string FileName { get; set; }

    public string FileType { get; set; }

    public string FileToken { get; set; }
}

/// <summary>
/// 临时文件容器（上传待导入的文件、导出的文件）
/// </summary>
public class TempFileSystemBlobContainer;
