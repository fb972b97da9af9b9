/*
 * Wraps a checklist category object so its name, type and order are edited in place. Its action
 * item list lives only on the wrapper.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class CategoryChecklistItemViewModel
    {
        public ChecklistCategoryDto _model;

        public CategoryChecklistItemViewModel(ChecklistCategoryDto model)
        {
            _model = model;
        }
        public string Name
        {
            get => _model.Name;
            set => _model.Name = value;
        }

        public ChecklistTypeDto Type
        {
            get => _model.Type;
            set => _model.Type = value;
        }

        public int Order
        {
            get => _model.Order;
            set => _model.Order = value;
        }
        
        /// <summary>
        /// This list is not read from or written to the wrapped object, and it stays null until a
        /// caller assigns it.
        /// </summary>
        public List<ChecklistActionItemDto> ActionItems { get; set; }
    }
}
