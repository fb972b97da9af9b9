/*
 * Describes a form as a tree of components and lists the names an expression may use from it.
 * GetIntellisenseItems hands Components to AddInputItems, which walks them depth-first, descends
 * into each GroupFormComponentDto and adds one item per InputFormComponentDto in order of
 * appearance; a group [A, group [B]] gives items for A then B.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class FormDto
    {
        public List<FormComponentDto> Components { get; set; } = new List<FormComponentDto>();
        public string Title { get; set; }
        public string DisplayTitle { get; set; }
        public string Id { get; set; }
        public string Subtitle { get; set; }

        /// <summary>
        /// One item per input component of the form, found through nested groups.
        /// </summary>
        public List<IntellisenseItem> GetIntellisenseItems()
        {
            var items = new List<IntellisenseItem>();
            AddInputItems(Components, items);
            return items;
        }

        private static void AddInputItems(List<FormComponentDto> components, List<IntellisenseItem> items)
        {
            // A null list adds nothing; a group contributes only its children, and components that
            // are neither groups nor inputs, such as messages, are skipped.
            components?.ForEach(x =>
            {
                if (x is GroupFormComponentDto group)
                {
                    AddInputItems(group.Components, items);
                }
                else if (x is InputFormComponentDto)
                {
                    items.Add(x.GetIntellisenseItem());
                }
            });
        }
    }
}
