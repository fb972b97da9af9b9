/*
 * Wraps a single ChannelDto so that editing screens can read and write channel settings through
 * properties. Every property except the two expression error lists forwards to a field of the
 * wrapped DTO. The DTO therefore holds all the channel state, and a write through this class
 * changes it at once, with no copy and no commit step.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class ChannelViewModel
{
    /// <summary>
    /// Error messages for the editable and deletable qualifying expressions. They are kept on the
    /// view model rather than on ChannelDto, so they are not part of the DTO's state and start
    /// empty for each new view model.
    /// </summary>
    public List<string> SubmittalEditableQualifyingExpressionErrors { get; set; } = new();
    public List<string> SubmittalDeletableQualifyingExpressionErrors { get; set; } = new();

    /// <summary>
    /// Public field holding the wrapped DTO, so callers can reach it directly. The constructor does
    /// not check for null, so a null model makes every forwarding property throw
    /// NullReferenceException on access.
    /// </summary>
    public ChannelDto _model;
    public ChannelViewModel(ChannelDto model)
    {
        _model = model;
    }

    /// <summary>
    /// Read-only here, so the Id can come only from the DTO given to the constructor.
    /// </summary>
    public string Id => _model.Id;

    public string Name
    {
        get => _model.Name;
        set => _model.Name = value;
    }

    public string APIId
    {
        get => _model.APIId;
        set => _model.APIId = value;
    }

    public int EULAVersion
    {
        get => _model.EULAVersion;
        set => _model.EULAVersion = value;
    }

    public EULABehaviorDto EULABehavior
    {
        get => _model.EULABehavior;
        set => _model.EULABehavior = value;
    }

    public string EULAContent
    {
        get => _model.EULAContent;
        set => _model.EULAContent = value;
    }

    public GlobalStyleDto GlobalStyle
    {
        get => _model.GlobalStyle;
        set => _model.GlobalStyle = value;
    }
    /// <summary>
    /// These names differ from the DTO fields they forward to: LoginPage uses LoginStyle,
    /// SubmittalHistoryPage uses SubmittalHistoryStyle and ProjectBuilderPage uses
    /// ProjectBuildStyle. Search by the DTO name when tracing one of these settings.
    /// </summary>
    public LoginPageStyleDto LoginPage
    {
        get => _model.LoginStyle;
        set => _model.LoginStyle = value;
    }
    public DashboardPageStyleDto DashboardStyle
    {
        get => _model.DashboardStyle;
        set => _model.DashboardStyle = value;
    }
    public SubmittalHistoryPageStyleDto SubmittalHistoryPage
    {
        get => _model.SubmittalHistoryStyle;
        set => _model.SubmittalHistoryStyle = value;
    }
    public UserAccountPageStyleDto UserAccountPage
    {
        get => _model.UserAccountStyle;
        set => _model.UserAccountStyle = value;
    }
    public ProjectBuilderPageStyleDto ProjectBuilderPage
    {
        get => _model.ProjectBuildStyle;
        set => _model.ProjectBuildStyle = value;
    }

    public NotificationSettingsDto NotificationSettings
    {
        get => _model.NotificationSettings;
        set => _model.NotificationSettings = value;
    }

    /// <summary>
    /// List properties hand back the DTO's own list, so adding or removing items through the getter
    /// changes the channel directly. The setter swaps in a different list object.
    /// </summary>
    public List<ApplicationVersionDto> Applications
    {
        get => _model.Applications;
        set => _model.Applications = value;
    }

    public List<EvaluationInputDto> ChannelInputs
    {
        get => _model.ChannelInputs;
        set => _model.ChannelInputs = value;
    }

    public List<EvaluationInputDto> SubmittalProperties
    {
        get => _model.SubmittalProperties;
        set => _model.SubmittalProperties = value;
    }

    /// <summary>
    /// The expression is a plain string passed through unchecked. Nothing here refreshes the
    /// matching error list when the expression changes, so that list holds whatever a caller last
    /// wrote.
    /// </summary>
    public string SubmittalEditableQualifyingExpression
    {
        get => _model.SubmittalEditableQualifyingExpression;
        set => _model.SubmittalEditableQualifyingExpression = value;
    }

    public string SubmittalDeletableQualifyingExpression
    {
        get => _model.SubmittalDeletableQualifyingExpression;
        set => _model.SubmittalDeletableQualifyingExpression = value;
    }

    public S3DocumentRepositoryDto DocumentRepository
    {
        get => _model.DocumentRepository;
        set => _model.DocumentRepository = value;
    }

    public List<ChecklistActionDefinitionDto> ActionDefinitions
    {
        get => _model.ActionDefinitions;
        set => _model.ActionDefinitions = value;
    }

    public List<string> RestrictedSubmittalStates
    {
        get => _model.RestrictedSubmittalStates;
        set => _model.RestrictedSubmittalStates = value;
    }

    public List<ChecklistCategoryDto> ChecklistCategories
    {
        get => _model.ChecklistCategories;
        set => _model.ChecklistCategories = value;
    }

    public TestSettingsDto TestSettings
    {
        get => _model.TestSettings;
        set => _model.TestSettings = value;
    }

    public List<RevisionedDocumentDto> RevisionedDocuments
    {
        get => _model.RevisionedDocuments;
        set => _model.RevisionedDocuments = value;
    }

    public List<PublicResourceDocumentDto> PublicResourceDocuments
    {
        get => _model.PublicResourceDocuments;
        set => _model.PublicResourceDocuments = value;
    }

    public int ActiveVersion
    {
        get => _model.ActiveVersion;
        set => _model.ActiveVersion = value;
    }

    public FirmSettingsDto FirmSettings
    {
        get => _model.FirmSettings;
        set => _model.FirmSettings = value;
    }

    public List<RequiredOutputDto> RequiredOutputs
    {
        get => _model.RequiredOutputs;
        set => _model.RequiredOutputs = value;
    }

    public bool WorkflowV2Enabled
    {
        get => _model.WorkflowV2Enabled;
        set => _model.WorkflowV2Enabled = value;
    }

    public string ChannelAlias
    {
        get => _model.ChannelAlias;
        set => _model.ChannelAlias = value;
    }

    /// <summary>
    /// Declared nullable, so a channel may carry no project workflow and callers must check for
    /// null before reading its members.
    /// </summary>
    public ProjectWorkflowDto? ProjectWorkflow
    {
        get => _model.ProjectWorkflow;
        set => _model.ProjectWorkflow = value;
    }
}
