using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class QualifierDto
    {
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public string InputMappingId { get; set; }
        public bool IsManaged { get; set; }
        public bool IsVisible { get; set; }
        public bool IsNonLogicInput { get; set; }
        public List<InputEvaluationDto> Inputs { get; set; }

        /// <summary>
        /// The qualifier's value as an object, or null when it has none.
        /// </summary>
        public virtual object GetValueObject()
        {
            return null;
        }
    }
}
