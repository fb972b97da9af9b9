namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    /// <summary>
    /// DisplayEULA lets users in without the gate; RequireEULA makes each user accept the
    /// channel's current EULA version first (UserLayout).
    /// </summary>
    public enum EULABehaviorDto
    {
        DisplayEULA,
        RequireEULA
    }
}
