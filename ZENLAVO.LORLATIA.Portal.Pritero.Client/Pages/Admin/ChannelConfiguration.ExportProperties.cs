/*
 * Builds and prunes the list of export properties that a batch export document can offer, as part
 * of the channel configuration component. SetExportDocumentProperties and
 * SetDefaultExportPropertiesForSelectedApplications walk form component trees and flatten each
 * input into a dot-joined property name. Each new name is appended to the shared exportProperties
 * list with CoreApplicationForm scope, after a check on scope and name that keeps the list free of
 * duplicates. FindLinkedCoreApplicationForm turns a form link into a form through
 * ChannelVM.Applications, and both builders use it. RemoveExportPropertiesFromExportTemplate works
 * the other way: it rebuilds a template's property list and drops core form properties whose
 * process and form step no longer fit the template's application ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using Telerik.Blazor.Components;
using System.ComponentModel.DataAnnotations;
using System.Web;
using Microsoft.AspNetCore.Components.Forms;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using Telerik.SvgIcons;
using Telerik.Blazor.Components.Grid.Commands;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using Telerik.Blazor;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    public partial class ChannelConfiguration : ComponentBase
    {
        /// <summary>
        /// Adds an export property for every input reachable in the form steps of one process. The
        /// name is the process title, the step title, any enclosing group names and the input name,
        /// joined with dots. Inputs may sit directly on the form or up to three group levels deep.
        /// Inputs nested deeper, and components that are neither groups nor inputs, produce no
        /// property.
        /// </summary>
        private void SetExportDocumentProperties(WorkflowProcessDto process)
        {
            // Only form steps are visited; other step kinds in ProcessSteps are ignored. ToList
            // takes a snapshot, so the ForEach runs over a list separate from the step collection.
            process.ProcessSteps.OfType<FormStepDto>().ToList().ForEach(formStep =>
            {
                // A step either links to forms owned by applications or carries its own Form. The
                // two branches build names in the same shape; only the source of the component
                // tree differs.
                if (formStep.LinkToCoreApplicationForms)
                {
                    // Links that FindLinkedCoreApplicationForm cannot resolve come back as null
                    // and are filtered out, so a stale application or form id adds nothing rather
                    // than stopping the walk.
                    formStep.LinkedCoreApplicationForms.Select(FindLinkedCoreApplicationForm).Where(f => f != null).ToList().ForEach(coreForm =>
                    {
                        coreForm.Components.ForEach(x =>
                        {
                            // Each level checks for a group first and then for an input. A group
                            // recurses one level down; an input becomes a property at the current
                            // depth.
                            if (x is GroupFormComponentDto groupFC1)
                            {
                                groupFC1.Components.ForEach(y =>
                                {
                                    if (y is GroupFormComponentDto groupFC2)
                                    {
                                        groupFC2.Components.ForEach(z =>
                                        {
                                            if (z is GroupFormComponentDto groupFC3)
                                            {
                                                groupFC3.Components.ForEach(w =>
                                                {
                                                    if (w is InputFormComponentDto inputFC2)
                                                    {
                                                        // Example: process "Intake", step "Details", groups
                                                        // "Person", "Address", "Line" and input "Street"
                                                        // give "Intake.Details.Person.Address.Line.Street".
                                                        // The linked form's own title is not part of the
                                                        // name, so two linked forms with the same path under
                                                        // one step map to one name.
                                                        var propertyName = $"{process.DisplayTitle}.{formStep.DisplayTitle}.{groupFC1.Name}.{groupFC2.Name}.{groupFC3.Name}.{inputFC2.Name}";
                                                        // This is a linear scan of exportProperties on scope
                                                        // and name. A name that is already there, from an
                                                        // earlier call or from another linked form, is
                                                        // skipped, so calling the method again for the same
                                                        // process adds nothing new.
                                                        if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                                        {
                                                            exportProperties.Add(new BatchTypeExportPropertyDto
                                                            {
                                                                PropertyName = propertyName,
                                                                Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                                            });
                                                        }
                                                    }
                                                });
                                            }
                                            else if (z is InputFormComponentDto inputFC)
                                            {
                                                // Input inside two groups:
                                                // "Intake.Details.Person.Address.Zip" for groups
                                                // "Person" and "Address".
                                                var propertyName = $"{process.DisplayTitle}.{formStep.DisplayTitle}.{groupFC1.Name}.{groupFC2.Name}.{inputFC.Name}";
                                                if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                                {
                                                    exportProperties.Add(new BatchTypeExportPropertyDto
                                                    {
                                                        PropertyName = propertyName,
                                                        Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                                    });
                                                }
                                            }
                                        });
                                    }
                                    else if (y is InputFormComponentDto inputFC1)
                                    {
                                        // Input inside one group, for example
                                        // "Intake.Details.Person.Name".
                                        var propertyName = $"{process.DisplayTitle}.{formStep.DisplayTitle}.{groupFC1.Name}.{inputFC1.Name}";
                                        if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                        {
                                            exportProperties.Add(new BatchTypeExportPropertyDto
                                            {
                                                PropertyName = propertyName,
                                                Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                            });
                                        }
                                    }
                                });
                            }
                            else if (x is InputFormComponentDto inputFC)
                            {
                                // Input directly on the form, with no group segment, for example
                                // "Intake.Details.Email".
                                var propertyName = $"{process.DisplayTitle}.{formStep.DisplayTitle}.{inputFC.Name}";
                                if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                {
                                    exportProperties.Add(new BatchTypeExportPropertyDto
                                    {
                                        PropertyName = propertyName,
                                        Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                    });
                                }
                            }
                        });
                    });
                }
                else
                {
                    // Same walk as the linked branch, over the step's own form. The names still
                    // begin with process and step titles and get the same CoreApplicationForm
                    // scope.
                    formStep.Form.Components.ForEach(x =>
                    {
                        if (x is GroupFormComponentDto groupFC1)
                        {
                            groupFC1.Components.ForEach(y =>
                            {
                                if (y is GroupFormComponentDto groupFC2)
                                {
                                    groupFC2.Components.ForEach(z =>
                                    {
                                        if (z is GroupFormComponentDto groupFC3)
                                        {
                                            groupFC3.Components.ForEach(w =>
                                            {
                                                if (w is InputFormComponentDto inputFC3)
                                                {
                                                    var propertyName = $"{process.DisplayTitle}.{formStep.DisplayTitle}.{groupFC1.Name}.{groupFC2.Name}.{groupFC3.Name}.{inputFC3.Name}";
                                                    if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                                    {
                                                        exportProperties.Add(new BatchTypeExportPropertyDto
                                                        {
                                                            PropertyName = propertyName,
                                                            Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                                        });
                                                    }
                                                }
                                            });
                                        }
                                        else if (z is InputFormComponentDto inputFC2)
                                        {
                                            var propertyName = $"{process.DisplayTitle}.{formStep.DisplayTitle}.{groupFC1.Name}.{groupFC2.Name}.{inputFC2.Name}";
                                            if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                            {
                                                exportProperties.Add(new BatchTypeExportPropertyDto
                                                {
                                                    PropertyName = propertyName,
                                                    Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                                });
                                            }
                                        }
                                    });
                                }
                                else if (y is InputFormComponentDto inputFC1)
                                {
                                    var propertyName = $"{process.DisplayTitle}.{formStep.DisplayTitle}.{groupFC1.Name}.{inputFC1.Name}";
                                    if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                    {
                                        exportProperties.Add(new BatchTypeExportPropertyDto
                                        {
                                            PropertyName = propertyName,
                                            Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                        });
                                    }
                                }
                            });
                        }
                        else if (x is InputFormComponentDto inputFC)
                        {
                            var propertyName = $"{process.DisplayTitle}.{formStep.DisplayTitle}.{inputFC.Name}";
                            if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                            {
                                exportProperties.Add(new BatchTypeExportPropertyDto
                                {
                                    PropertyName = propertyName,
                                    Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                });
                            }
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Returns null when the application is not in ChannelVM.Applications or has no core input
        /// form with the linked id. Callers filter or test for null instead of getting an
        /// exception.
        /// </summary>
        protected FormDto FindLinkedCoreApplicationForm(LinkedCoreApplicationFormDto x)
        {
            // If more than one entry shares an ApplicationId, the first in ChannelVM.Applications
            // order is used.
            var application = ChannelVM.Applications.FirstOrDefault(y => y.ApplicationId == x.ApplicationId);

            if (application == null)
            {
                return null;
            }

            // The form is looked up by Id in that application's core input forms only. A form id
            // from another application does not match here.
            return application.CoreApplicationInputForms.FirstOrDefault(y => y.Id == x.CoreFormId);
        }

        /// <summary>
        /// Rebuilds exportTemplate.ExportProperties in place and keeps only the entries that still
        /// apply. Entries of other scopes, and all entries when the template has no application
        /// ids, are copied back unchanged.
        /// </summary>
        private void RemoveExportPropertiesFromExportTemplate(BatchExportTemplateDto exportTemplate)
        {
            // A copy is taken before Clear because the loop adds the kept entries back into the
            // same collection. Iterating that collection directly while it is cleared and refilled
            // would fail.
            var exportPropertiesToCheck = exportTemplate.ExportProperties.ToList();
            exportTemplate.ExportProperties.Clear();

            foreach (var exportProperty in exportPropertiesToCheck)
            {
                // Only core form properties are tested, and only when the template names at least
                // one application. Every other entry falls through to the re-add at the bottom.
                if (exportProperty.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && exportTemplate.ApplicationIds.Any())
                {
                    // The name must have at least a process segment and a step segment. A
                    // single-segment name such as "Email" is dropped, because continue skips the
                    // re-add.
                    if (exportProperty.PropertyName.Split(".").Length < 2)
                    {
                        continue;
                    }

                    // The first two dot-separated segments are read as process and step titles,
                    // the format SetExportDocumentProperties writes. For
                    // "Intake.Details.Person.Name" the process is "Intake" and the step is
                    // "Details". Matching is on display title, so renaming a process or step makes
                    // its properties drop out.
                    var processDisplayTitle = exportProperty.PropertyName.Split(".")[0];
                    var formStepDisplayTitle = exportProperty.PropertyName.Split(".")[1];
                    var process = ChannelVM.ProjectWorkflow.Processes.FirstOrDefault(x => x.DisplayTitle == processDisplayTitle);
                    // The null-conditional covers a missing process, and the as cast gives null
                    // for a step that is not a form step. Either way the property is dropped
                    // below.
                    var formStep = process?.ProcessSteps.FirstOrDefault(x => x.DisplayTitle == formStepDisplayTitle) as FormStepDto;

                    if (formStep == null)
                    {
                        continue;
                    }

                    // For a step with its own form, the property is kept when the step lists no
                    // applications at all, or when at least one of them is among the template's
                    // application ids.
                    if (!formStep.LinkToCoreApplicationForms)
                    {
                        if (formStep.Applications.Any() && !formStep.Applications.Any(x => exportTemplate.ApplicationIds.Any(y => y == x)))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // For a linked step, the property is kept only if some link's
                        // ApplicationId is in the template. A link that would no longer resolve
                        // still counts here, since only its id is compared.
                        if (!formStep.LinkedCoreApplicationForms.Any(x => exportTemplate.ApplicationIds.Any(y => x.ApplicationId == y)))
                        {
                            continue;
                        }
                    }
                }

                // Kept entries are added back as new objects carrying exactly these four values.
                // Any other state on the original entry does not carry over.
                exportTemplate.ExportProperties.Add(new BatchTypeExportPropertyDto
                {
                    PropertyName = exportProperty.PropertyName,
                    Scope = exportProperty.Scope,
                    ApplicationId = exportProperty.ApplicationId,
                    OpportunityGuid = exportProperty.OpportunityGuid
                });
            }
        }

        /// <summary>
        /// Adds export properties for the core forms of the applications whose ids are in
        /// SelectedExportDocument.ApplicationIds. When updateExportDocument is true it first adds
        /// short names without a process or step prefix. In both cases it then adds fully prefixed
        /// names.
        /// </summary>
        private void SetDefaultExportPropertiesForSelectedApplications(List<ApplicationVersionDto> selectedApplications, bool updateExportDocument = true)
        {
            // This local helper copies only the name and forces CoreApplicationForm scope, so
            // callers pass a bare DTO holding just PropertyName.
            void AddCoreApplicationFormExportProperty(BatchTypeExportPropertyDto x) => exportProperties.Add(new BatchTypeExportPropertyDto
            {
                PropertyName = x.PropertyName,
                Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
            });

            // Applications are taken from ChannelVM.Applications in its order, keeping those whose
            // id appears in the selected document. An id in the document with no matching
            // application adds nothing.
            foreach (var application in ChannelVM.Applications.Where(x => SelectedExportDocument.ApplicationIds.Contains(x.ApplicationId)))
            {
                foreach (var coreForm in application.CoreApplicationInputForms)
                {
                    // A core form is used only when some process has a form step linked to it,
                    // resolved through FindLinkedCoreApplicationForm and compared by Id. Forms
                    // that no workflow step links to are skipped whatever the flag says.
                    var containsProcess = ChannelVM.ProjectWorkflow.Processes.Any(x => x.ProcessSteps.OfType<FormStepDto>().Any(y => y.LinkToCoreApplicationForms && y.LinkedCoreApplicationForms.Select(FindLinkedCoreApplicationForm).Any(z => z != null && z.Id == coreForm.Id)));

                    if (!containsProcess)
                    {
                        continue;
                    }

                    // This short-name pass goes at most two group levels deep. Unlike the prefixed
                    // pass below, it ignores a third nested group.
                    if (updateExportDocument)
                    {
                        coreForm.Components.ForEach(x =>
                        {
                            if (x is GroupFormComponentDto groupFC1)
                            {
                                groupFC1.Components.ForEach(y =>
                                {
                                    if (y is GroupFormComponentDto groupFC2)
                                    {
                                        groupFC2.Components.ForEach(z =>
                                        {
                                            if (z is InputFormComponentDto inputFC2)
                                            {
                                                // Example: groups "Person" and "Address" with input
                                                // "Zip" give "Person.Address.Zip", with no process
                                                // or step prefix.
                                                var propertyName = $"{groupFC1.Name}.{groupFC2.Name}.{inputFC2.Name}";
                                                if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                                {
                                                    AddCoreApplicationFormExportProperty(new BatchTypeExportPropertyDto
                                                    {
                                                        PropertyName = propertyName
                                                    });
                                                }
                                            }
                                        });
                                    }
                                    else if (y is InputFormComponentDto inputFC)
                                    {
                                        // Input inside one group, for example "Person.Name".
                                        var propertyName = $"{groupFC1.Name}.{inputFC.Name}";
                                        if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                        {
                                            AddCoreApplicationFormExportProperty(new BatchTypeExportPropertyDto
                                            {
                                                PropertyName = propertyName
                                            });
                                        }
                                    }
                                });
                            }
                            else if (x is InputFormComponentDto inputFC)
                            {
                                // A top-level input uses its bare name, for example "Email".
                                // RemoveExportPropertiesFromExportTemplate drops such
                                // single-segment core form names when the template has application
                                // ids.
                                var propertyName = $"{inputFC.Name}";
                                if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                {
                                    AddCoreApplicationFormExportProperty(new BatchTypeExportPropertyDto
                                    {
                                        PropertyName = propertyName
                                    });
                                }
                            }
                        });
                    }

                    // Builds the prefixed names for this core form and runs whatever the flag is.
                    // It reaches inputs up to three group levels deep, the same depth as
                    // SetExportDocumentProperties, but the second segment is the core form's
                    // title, not a step title.
                    Action<FormComponentDto> ExportProperties = x =>
                    {
                        if (x is GroupFormComponentDto groupFC1)
                        {
                            groupFC1.Components.ForEach(y =>
                            {
                                if (y is GroupFormComponentDto groupFC2)
                                {
                                    groupFC2.Components.ForEach(z =>
                                    {
                                        if (z is GroupFormComponentDto groupFC3)
                                        {
                                            groupFC3.Components.ForEach(w =>
                                            {
                                                if (w is InputFormComponentDto inputFC2)
                                                {
                                                    // The process segment is the title of the first
                                                    // process with a form step whose own Form.Id equals
                                                    // this core form's Id. With process "Intake" and
                                                    // form "Applicant", the path "Person", "Address",
                                                    // "Line", "Street" gives
                                                    // "Intake.Applicant.Person.Address.Line.Street".
                                                    var propertyName = $"{ChannelVM.ProjectWorkflow.Processes.FirstOrDefault(x => x.ProcessSteps.OfType<FormStepDto>().Any(y => y.Form.Id == coreForm.Id)).DisplayTitle}.{coreForm.DisplayTitle}.{groupFC1.Name}.{groupFC2.Name}.{groupFC3.Name}.{inputFC2.Name}";
                                                    if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                                    {
                                                        exportProperties.Add(new BatchTypeExportPropertyDto
                                                        {
                                                            PropertyName = propertyName,
                                                            Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                                        });
                                                    }
                                                }
                                            });
                                        }
                                        else if (z is InputFormComponentDto inputFC)
                                        {
                                            // Two group levels:
                                            // "Intake.Applicant.Person.Address.Zip".
                                            var propertyName = $"{ChannelVM.ProjectWorkflow.Processes.FirstOrDefault(x => x.ProcessSteps.OfType<FormStepDto>().Any(y => y.Form.Id == coreForm.Id)).DisplayTitle}.{coreForm.DisplayTitle}.{groupFC1.Name}.{groupFC2.Name}.{inputFC.Name}";
                                            if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                            {
                                                exportProperties.Add(new BatchTypeExportPropertyDto
                                                {
                                                    PropertyName = propertyName,
                                                    Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                                });
                                            }
                                        }
                                    });
                                }
                                else if (y is InputFormComponentDto inputFC1)
                                {
                                    // One group level: "Intake.Applicant.Person.Name".
                                    var propertyName = $"{ChannelVM.ProjectWorkflow.Processes.FirstOrDefault(x => x.ProcessSteps.OfType<FormStepDto>().Any(y => y.Form.Id == coreForm.Id)).DisplayTitle}.{coreForm.DisplayTitle}.{groupFC1.Name}.{inputFC1.Name}";
                                    if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                                    {
                                        exportProperties.Add(new BatchTypeExportPropertyDto
                                        {
                                            PropertyName = propertyName,
                                            Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                        });
                                    }
                                }
                            });
                        }
                        else if (x is InputFormComponentDto inputFC)
                        {
                            // A top-level input of the core form gives a three-segment name such
                            // as "Intake.Applicant.Email". The process lookup is the same as in
                            // the deeper cases.
                            var propertyName = $"{ChannelVM.ProjectWorkflow.Processes.FirstOrDefault(x => x.ProcessSteps.OfType<FormStepDto>().Any(y => y.Form.Id == coreForm.Id)).DisplayTitle}.{coreForm.DisplayTitle}.{inputFC.Name}";
                            if (!exportProperties.Any(x => x.Scope == BatchTypeExportPropertyScopeDto.CoreApplicationForm && x.PropertyName == propertyName))
                            {
                                exportProperties.Add(new BatchTypeExportPropertyDto
                                {
                                    PropertyName = propertyName,
                                    Scope = BatchTypeExportPropertyScopeDto.CoreApplicationForm
                                });
                            }
                        }
                    };

                    // The prefixed walk runs once per top-level component. The duplicate check
                    // inside the delegate stops names already added, by this call or earlier ones,
                    // from being added twice.
                    coreForm.Components.ForEach(ExportProperties);
                }
            }
        }
    }
}
