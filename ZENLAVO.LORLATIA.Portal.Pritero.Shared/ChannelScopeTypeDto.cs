/*
 * Scope levels in order: Channel (the zero default), Application, Opportunity.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum ChannelScopeTypeDto
    {
        Channel,
        Application,
        Opportunity
    }
}
