namespace Models.WorkFlow.Common.Enum
{
    /// <summary>
    /// State of a user's password as stored in SecurityUser.RandomPasswordStatus.
    /// </summary>
    public enum RandomPasswordStatus
    {
        NotSent = 0,
        NotPreviouslySet = 1,
        SetForAdmin = 2,
        ChangedAfterLogin = 3,
        ResetEmailFailed = 4
    }
}
