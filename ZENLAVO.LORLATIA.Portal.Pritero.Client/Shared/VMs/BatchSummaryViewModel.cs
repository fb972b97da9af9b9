/*
 * Presents a batch summary object to views as read-write properties, each forwarding straight to
 * the wrapped object, so changes made through the view model are changes to that object. It keeps
 * no state of its own: identity, naming, type, counts, dates, the incentive total and the
 * qualifier list all live on the wrapped object.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class BatchSummaryViewModel
    {
        private BatchSummaryDto _model;

        /// <summary>
        /// The object is stored as given, not copied. A null argument does not fail here; it throws
        /// NullReferenceException at the first property access.
        /// </summary>
        public BatchSummaryViewModel(BatchSummaryDto model)
        {
            this._model = model;
        }

        public string Id
        {
            get => _model.Id;
            set => _model.Id = value;
        }        

        public string Name
        {
            get => _model.Name;
            set => _model.Name = value;
        }

        public string BatchTypeId
        {
            get => _model.BatchTypeId;
            set => _model.BatchTypeId = value;
        }

        public string BatchTypeName
        {
            get => _model.BatchTypeName;
            set => _model.BatchTypeName = value;
        }

        public string Number
        {
            get => _model.Number;
            set => _model.Number = value;
        }

        public string ApplicationName
        {
            get => _model.ApplicationName;
            set => _model.ApplicationName = value;
        }

        public string OpportunityName
        {
            get => _model.OpportunityName;
            set => _model.OpportunityName = value;
        }

        public int SubmittalCount
        {
            get => _model.SubmittalCount;
            set => _model.SubmittalCount = value;
        }

        public DateTime CreatedAt
        {
            get => _model.CreatedAt;
            set => _model.CreatedAt = value;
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

        public decimal TotalIncentiveValue
        {
            get => _model.TotalIncentiveValue;
            set => _model.TotalIncentiveValue = value;
        }

        /// <summary>
        /// The getter and setter pass the list reference through, so adding items to the returned
        /// list changes the wrapped object's list.
        /// </summary>
        public List<QualifierDto> BatchTypePropertyValues
        {
            get => _model.BatchTypePropertyValues;
            set => _model.BatchTypePropertyValues = value;
        }
    }
}
