using FlexCel.Core;
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Contracts.Event;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Contracts.Incentive;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Contracts.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Event;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using Telerik.Blazor.Components;
using System.Text.Json;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    public partial class MeasureBuilderStepComponent : Telerik.Blazor.Components.Common.BaseComponent
    {
    }
}
