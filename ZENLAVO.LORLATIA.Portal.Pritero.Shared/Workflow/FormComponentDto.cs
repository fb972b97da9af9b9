/*
 * Abstract base for workflow form components, with Newtonsoft deserialization routed to concrete
 * subtypes through JsonSubTypes.
 */
using JsonSubTypes;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    /// <summary>
    /// When reading JSON, JsonSubtypes picks the concrete type by which property is present:
    /// ComponentPurpose gives input, Components gives group and Message gives message.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(JsonSubtypes))]
    [JsonSubtypes.KnownSubTypeWithProperty(typeof(InputFormComponentDto), nameof(InputFormComponentDto.ComponentPurpose))]
    [JsonSubtypes.KnownSubTypeWithProperty(typeof(GroupFormComponentDto), nameof(GroupFormComponentDto.Components))]
    [JsonSubtypes.KnownSubTypeWithProperty(typeof(MessageFormComponentDto), nameof(MessageFormComponentDto.Message))]
    abstract public class FormComponentDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Index { get; set; }
        public bool HideViewFromUser { get; set; }
        public bool HideEditFromUser { get; set; }
        public string VisibilityExpression { get; set; }
        public List<string> ParentInputs { get; set; } = new List<string>();

        /// <summary>
        /// Wraps this component as an intellisense item named after it. A null Name becomes an
        /// empty string, and the item keeps a reference to this instance.
        /// </summary>
        public IntellisenseItem GetIntellisenseItem()
        {
            return new IntellisenseItem()
            {
                Name = Name ?? string.Empty,
                ObjectReference = this
            };
        }
    }
}
