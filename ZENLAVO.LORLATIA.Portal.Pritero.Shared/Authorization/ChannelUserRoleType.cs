namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization
{
    /// <summary>
    /// Channel roles. Role data holds the member names as text (ToString()).
    /// </summary>
    public enum ChannelUserRoleType
    {
        Builder,
        Owner,
        Checker,
        Monitor,
        Firm,
        GContractor,
        Plancenter,
        Agency,
        Firm_Accountant,
        ChannelAdministrator,
        ChannelUser,
        User,
        Read,
        Guest,
        Administrator,
        BatchManager,
        FirmAdmin,
        Staff,
        RoleUploadManager,
        Admin,
        Content
    }
}
