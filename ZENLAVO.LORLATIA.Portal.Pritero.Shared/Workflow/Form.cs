/*
 * A workflow form model whose only data is an application id string.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class Form
    {
        public string ApplicationId { get; set; }
    }
}
