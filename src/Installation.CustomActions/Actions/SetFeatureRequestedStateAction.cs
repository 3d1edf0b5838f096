/*
 * Sets the requested install state of one named feature in the current installer session. The
 * constructor requires a non-empty name that matches a feature already in the session. This makes
 * a misconfigured action fail when it is built rather than when it runs.
 */
using Enterprise.Common;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using System.Linq;

namespace Installation.CustomActions.Actions
{
    public class SetFeatureRequestedStateAction : ExchangeCustomActionBase
    {
        private readonly string _targetFeatureName;
        private readonly InstallState _requestedState;

        public SetFeatureRequestedStateAction(IRenviliaInstallerEnvironment installerEnvironment, string targetFeatureName, InstallState requestedState)
            : base(installerEnvironment)
        {
            Guard.CheckNotEmpty(targetFeatureName, "targetFeatureName");
            // A live session is needed already at construction, because the feature list is read
            // here as well as in ExecuteAction.
            Guard.CheckTrue(
                InstallerEnvironment.Session.Features.Any(
                    (featureInfo) => IsTargetFeature(featureInfo, targetFeatureName)),
                string.Format("Target feature {0} is missing.", targetFeatureName));

            _targetFeatureName = targetFeatureName;
            _requestedState = requestedState;
        }

        protected override ActionResult ExecuteAction()
        {
            // Single throws if no feature, or more than one, has this exact case-sensitive name.
            FeatureInfo targetFeature = InstallerEnvironment.Session.Features.Single(
                (featureInfo) => IsTargetFeature(featureInfo, _targetFeatureName));

            // Only RequestState changes; the feature's current state is left as it is.
            targetFeature.RequestState = _requestedState;

            return ActionResult.Success;
        }

        private static bool IsTargetFeature(FeatureInfo featureInfo, string targetFeatureName)
        {
            return featureInfo.Name == targetFeatureName;
        }
    }
}
