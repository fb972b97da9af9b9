namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization
{
    /// <summary>
    /// Values of the token's role claim.
    /// </summary>
    public enum GlobalUserRoleType
    {
        Guest,
        SiteAdministrator
    }
}
