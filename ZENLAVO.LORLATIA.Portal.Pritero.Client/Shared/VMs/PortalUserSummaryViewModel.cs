/*
 * Wraps a PortalUserSummaryDto and passes Id, Username and FullName through to it. It adds
 * client-only state: whether the entry is open, whether the user is a firm administrator, and a
 * Telerik animation container reference.
 */
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class PortalUserSummaryViewModel
    {
				public PortalUserSummaryDto _model;

				public string Id
				{
						get { return this._model.Id; }
						set { this._model.Id = value; }
				}

				public string Username
				{
						get { return this._model.Username; }
						set { this._model.Username = value; }
				}

				public string FullName
				{
						get { return this._model.FullName; }
						set { this._model.FullName = value; }
				}

				public bool IsOpen { get; set; }

				public bool IsFirmAdmin { get; set; }

				public TelerikAnimationContainer AnimationContainer { get; set; }

				public PortalUserSummaryViewModel(PortalUserSummaryDto model)
				{
						this._model = model;
				}
		}
}
