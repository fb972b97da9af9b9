/*
 * Wraps a RevisionedDocumentDto for display and passes the id, name, description, category and
 * revision list through to it. Name and Description map to the DTO's DocumentName and
 * DocumentDescription.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
		public class RevisionedDocumentViewModel
    {
				public RevisionedDocumentDto _model;
				public string Id
				{
						get { return this._model.Id; }
						set { this._model.Id = value; }
				}

				public string Name
				{
						get { return this._model.DocumentName; }
						set { this._model.DocumentName = value; }
				}

				public string Description
				{
						get { return this._model.DocumentDescription; }
						set { this._model.DocumentDescription = value; }
				}

				/// <summary>
				/// Reports the highest RevisionNumber as text, not the last list entry. Revisions
				/// 1, 3 and 2 give "3", and an empty list gives "0".
				/// </summary>
				public string LatestRevision
				{
						get
						{
								if (!this._model.DocumentRevisions.Any())
								{
										return 0.ToString();
								}

								return this._model.DocumentRevisions.Max(x => x.RevisionNumber).ToString();
						}
				}

				public ChannelDocumentCategoryDto DocumentCategory
				{
						get { return this._model.DocumentCategory; }
						set { this._model.DocumentCategory = value; }
				}

				public List<DocumentRevisionDto> Revisions
				{
						get { return this._model.DocumentRevisions; }
						set { this._model.DocumentRevisions = value; }
				}

				public RevisionedDocumentViewModel(RevisionedDocumentDto model)
				{
						this._model = model;
				}
		}
}
