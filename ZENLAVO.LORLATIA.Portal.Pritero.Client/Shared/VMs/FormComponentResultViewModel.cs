/*
 * Wraps a form DTO for display by building one component view model per top-level component and a
 * flat list of the components nested in groups. The view models and the flat list hold the same
 * DTO objects as FormComponents. Because of that, the Index renumbering done while flattening
 * shows through all of them.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class FormComponentResultViewModel
    {
        #region Properties
        public List<FormComponentViewModel> FormComponentVMs { get; set; } = new List<FormComponentViewModel>();
        public string FormId { get; set; } = String.Empty;
        public string FormTitle { get; set; } = String.Empty;
        public List<FormComponentDto> FormComponents { get; set; } = new List<FormComponentDto>();
        /// <summary>
        /// Filled by BuildFlattenedList with the components found inside groups, up to three levels
        /// deep; the groups themselves are left out.
        /// </summary>
        public List<FormComponentDto> FlattenedComponents { get; set; } = new List<FormComponentDto>();
        #endregion

        #region Constructor
        public FormComponentResultViewModel(string formId,string title, FormDto form)
        {
            FormId = formId;
            // An empty or null title falls back to the form's own title.
            FormTitle = !string.IsNullOrEmpty(title) ? title : form.Title;
            // This is the form's own list, not a copy, so flattening rewrites Index on the form's
            // DTOs.
            FormComponents = form.Components;
            FormComponents.ForEach(x => {
                FormComponentVMs.Add(new FormComponentViewModel(x));
            });
            BuildFlattenedList();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Walks the top-level components by ascending Index and descends through nested groups,
        /// appending each non-group component in list order with a new Index counting from 0.
        /// Example: top-level A (Index 1) and group G (Index 0) holding x and y give x=0, y=1, A=2.
        /// </summary>
        public void BuildFlattenedList()
        {
            int counter = 0;
            List<FormComponentDto> resultList = new List<FormComponentDto>();
            // OrderBy sorts fully before the first item is returned, so the Index writes below do
            // not change the order of this walk.
            foreach (FormComponentDto formComp in this.FormComponents.OrderBy(x => x.Index))
            {
                GroupFormComponentDto? groupFormComp = formComp as GroupFormComponentDto;

                if (groupFormComp != null)
                {
                    foreach (FormComponentDto childComp in groupFormComp.Components)
                    {
                        GroupFormComponentDto? childFormComp = childComp as GroupFormComponentDto;

                        if (childFormComp != null)
                        {
                            foreach (FormComponentDto childrenFormComp in childFormComp.Components)
                            {
                                GroupFormComponentDto? childrenFormComps = childrenFormComp as GroupFormComponentDto;

                                if (childrenFormComps != null)
                                {
                                    // At this depth children are added as they are, even if they
                                    // are groups themselves.
                                    foreach (FormComponentDto nestedChildFormComp in childrenFormComps.Components)
                                    {
                                        nestedChildFormComp.Index = counter;
                                        resultList.Add(nestedChildFormComp);
                                        counter++;
                                    }                               
                                }
                                else
                                {
                                    childrenFormComp.Index = counter;
                                    resultList.Add(childrenFormComp);
                                    counter++;
                                }
                            }
                        }
                        else
                        {
                            childComp.Index = counter;
                            resultList.Add(childComp);
                            counter++;
                        }
                    }
                }
                else
                {
                    formComp.Index = counter;
                    resultList.Add(formComp);
                    counter++;
                }
            }

            // Counter values rise in insertion order, so this sort keeps the order the walk
            // produced.
            this.FlattenedComponents = new List<FormComponentDto>(resultList.OrderBy(x => x.Index));
        }
        #endregion
    }
}
