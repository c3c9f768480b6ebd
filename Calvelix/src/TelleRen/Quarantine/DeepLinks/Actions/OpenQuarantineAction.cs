/*
 * Deep-link action that opens the quarantine screen by having the app navigator start from
 * QuarantineViewModel on the antivirus main router.
 */
using System.Threading.Tasks;
using TelleRen.Quarantine.ViewModels;
using Calvelix.Common.DeepLinks.Links;
using Calvelix.Common.Routing.Services;
using Calvelix.Routing.Models;

namespace TelleRen.Quarantine.DeepLinks.Actions
{
    public class OpenQuarantineAction : IDeepLinkAction
    {
        private readonly IAppNavigator _appNavigator;

        public OpenQuarantineAction(IAppNavigator appNavigator)
        {
            _appNavigator = appNavigator;
        }

        public async Task Execute()
        {
            await _appNavigator.StartFrom<QuarantineViewModel>(RouterType.AntivirusMain);
        }
    }
}
