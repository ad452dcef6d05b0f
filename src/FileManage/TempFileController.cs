/*
 * HTTP endpoints for the temporary blob container: upload stores a posted file under a new token
 * and returns its FileInfoModel, and download takes that model back from the query string and
 * returns the bytes. Both need a signed-in user.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Volo.Abp.BlobStoring;

namespace Zalvotia.Ics.StaffManagement.FileManage;

/// <summary>
/// 临时文件上传（导入前）和下载（导出后）
/// </summary>
[Authorize]
[Route("api/app/temp-file")]
public class TempFileController(IBlobContainer<TempFileSystemBlobContainer> tempBlobContainer) : ControllerBase
{
    [HttpPost("upload")]
    public async Task<FileInfoModel> UploadAsync(IFormFile file)
    {
        var fileInfo = new FileInfoModel { FileName = file.FileName, FileType = file.ContentType, FileToken = Guid.NewGuid().ToString("N") };
        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        await tempBlobContainer.SaveAsync(fileInfo.FileToken, stream.ToArray());
        return fileInfo;
    }

    [HttpGet("download")]
    public async Task<IActionResult> DownloadAsync([FromQuery] FileInfoModel fileInfo)
    {
        // Only the token is looked up; the file name and type are taken from the request, not
        // stored with the blob.
        var bytes = await tempBlobContainer.GetAllBytesOrNullAsync(fileInfo.FileToken);
        // A token with no blob gives 404; a missing FileType falls back to a generic binary type.
        return bytes == null ? NotFound() : File(bytes, fileInfo.FileType ?? "application/octet-stream", fileInfo.FileName);
    }
}
