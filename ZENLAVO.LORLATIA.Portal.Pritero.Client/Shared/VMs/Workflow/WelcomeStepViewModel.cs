namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow
{
    /// <summary>
    /// The welcome step that the wizard's visibility rules name; no workflow here builds one.
    /// </summary>
    public abstract class WelcomeStepViewModel : ProcessStepViewModel
    {
    }
}
