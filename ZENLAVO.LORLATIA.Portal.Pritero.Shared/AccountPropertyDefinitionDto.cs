/*
 * Defines one account property: a Name, its PropertyDataType, and an Options list that starts
 * empty.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class AccountPropertyDefinitionDto
    {
        public List<string> Options { get; set; } = new List<string>();
        public string Name { get; set; }
        public PropertyDataType DataType { get; set; }
    }
}
