/*
 * Wraps a batch object so a view can edit most of its fields in place. Every property forwards to
 * the wrapped object, and nothing is held on the wrapper itself.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class BatchViewModel
    {
        public BatchDto _model;

        /// <summary>
        /// Has no setter, so a view can read the id but not change it.
        /// </summary>
        public string Id => _model.Id;        

        public string Name
        {
            get => _model.Name;
            set => _model.Name = value;
        }

        public string Number
        {
            get => _model.Number;
            set => _model.Number = value;
        }

        public DateTime LastModifiedDate
        {
            get => _model.LastModifiedDate;
            set => _model.LastModifiedDate = value;
        }

        public string LastModifiedUser
        {
            get => _model.LastModifiedUser;
            set => _model.LastModifiedUser = value;
        }

        public string Notes
        {
            get => _model.Notes;
            set => _model.Notes = value;
        }

        /// <summary>
        /// The list reference is passed through, so adding or removing ids changes the wrapped
        /// object's list.
        /// </summary>
        public List<string> SubmittalIds
        {
            get => _model.SubmittalIds;
            set => _model.SubmittalIds = value;
        }

        public string ApplicationId
        {
            get => _model.ApplicationId;
            set => _model.ApplicationId = value;
        }

        public string OpportunityId
        {
            get => _model.OpportunityId;
            set => _model.OpportunityId = value;
        }

        public List<QualifierDto> BatchTypePropertyValues
        {
            get => _model.BatchTypePropertyValues;
            set => _model.BatchTypePropertyValues = value;
        }

        /// <summary>
        /// Stores the object without copying it. A null argument only fails at the first property
        /// access.
        /// </summary>
        public BatchViewModel(BatchDto model)
        {
            _model = model;
        }
    }
}
