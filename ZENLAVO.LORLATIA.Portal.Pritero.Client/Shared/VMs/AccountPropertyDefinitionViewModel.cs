/*
 * Wraps an account property definition object so a view can edit its name, data type and options
 * in place. A selection flag and an entered value are held only on the wrapper.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class AccountPropertyDefinitionViewModel
    {
        /// <summary>
        /// Edits made through the properties land on the instance passed to the constructor.
        /// </summary>
        public AccountPropertyDefinitionDto _model;

        public string Name
        {
            get => _model.Name;
            set => _model.Name = value;
        }

        public PropertyDataType DataType
        {
            get => _model.DataType;
            set => _model.DataType = value;
        }

        public List<string> Options
        {
            get => _model.Options;
            set => _model.Options = value;
        }

        public bool Selected { get; set; }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string Value { get; set; } = string.Empty;

        public AccountPropertyDefinitionViewModel(AccountPropertyDefinitionDto model)
        {
            _model = model;
        }
    }
}
