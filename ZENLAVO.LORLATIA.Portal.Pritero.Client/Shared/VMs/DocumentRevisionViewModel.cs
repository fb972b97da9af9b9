/*
 * Forwards a revision number and a document id to a DocumentRevisionDto. There is no constructor,
 * so _model must be assigned before any property is read.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class DocumentRevisionViewModel
{
    public DocumentRevisionDto _model;

    public int RevisionNumber
    {
        get => _model.RevisionNumber;
        set => _model.RevisionNumber = value;
    }

    public string DocumentId
    {
        get => _model.DocumentId;
        set => _model.DocumentId = value;
    }
}
