/*
 * None is 0, so an unset source reads as None; CoreQualification is 7.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public enum DisplayInputSource
    {
        None,
        Evaluation,
        Incentive,
        HardcodedMeasureValue,
        ApplicationQualification,
        IncentiveEvaluationRequest,
        CustomerInput,
        CoreQualification
    }
}
