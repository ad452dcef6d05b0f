namespace Zalvotia.Ics.StaffManagement.StaffManage;

/// <summary>
/// 进出场状态
/// </summary>
public enum InOutState
{
    /// <summary>
    /// 在场
    /// </summary>
    In,

    /// <summary>
    /// 出场
    /// </summary>
    Out
}
