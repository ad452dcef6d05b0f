/*
 * Reads the birth date and the sex from an 18-character ID number, and throws
 * UserFriendlyException with the number in its message when the number does not fit.
 */
using System.Globalization;
using Volo.Abp;

namespace Zalvotia.Ics.StaffManagement.StaffManage;

/// <summary>
/// 从18位身份证号读取出生日期和性别
/// </summary>
public static class IdCardHelper
{
    /// <summary>
    /// 出生日期：第7到14位（yyyyMMdd）
    /// </summary>
    public static DateTime GetBirthdayFromIdCard(string cardNo)
    {
        // A null number has a null Length, so it fails the 18 check too; "19900307" parses, while
        // an impossible date such as "19900230" throws.
        if (cardNo?.Length != 18 || !DateTime.TryParseExact(cardNo.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var birthday))
        {
            throw InvalidCardNo(cardNo);
        }
        return birthday;
    }

    /// <summary>
    /// 性别：第17位，奇数为男（true）
    /// </summary>
    public static bool GetSexFromIdCard(string cardNo)
    {
        if (cardNo?.Length != 18 || !char.IsAsciiDigit(cardNo[16]))
        {
            throw InvalidCardNo(cardNo);
        }
        // Index 16 is the 17th character: in 110101199003074518 it is '1', which is odd, so the
        // result is true (male).
        return (cardNo[16] - '0') % 2 == 1;
    }

    private static UserFriendlyException InvalidCardNo(string cardNo) => new($"身份证号码格式不正确：{cardNo}");
}
