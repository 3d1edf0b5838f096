// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): a deferred action that runs a list of steps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Enterprise.Common.Logging;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions
{
    public abstract class AggregatedAction<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        private readonly IAggregatedActionStep<TInstallerEnvironment, TActionProperties>[] _actionSteps;

        protected AggregatedAction(TInstallerEnvironment installerEnvironment, IEnumerable<IAggregatedActionStep<TInstallerEnvironment, TActionProperties>> actionSteps)
        {
            InstallerEnvironment = installerEnvironment;
            _actionSteps = actionSteps.ToArray();
        }

        protected TInstallerEnvironment InstallerEnvironment { get; }

        protected TActionProperties ActionStepProperties { get; private set; }

        public ActionResult Execute()
        {
            try
            {
                InitializeActionStepProperties();
                var installerEnvironment = (InstallerEnvironment)(object)InstallerEnvironment;
                installerEnvironment.UseCulture(ActionStepProperties.Culture ?? CultureInfo.CurrentUICulture);
                var environment = new AggregatedActionStepEnvironment<TInstallerEnvironment, TActionProperties>(InstallerEnvironment, ActionStepProperties, InstallerEnvironment.ResourceProvider);
                foreach (var step in _actionSteps)
                {
                    step.Initialize(environment);
                }

                // Rollback and commit run later in processes of their own: they reach the steps that execute listed in <TempFolder>/<action>.steps.
                var tempFolder = ActionStepProperties.TempFolder;
                var ranStepsFile = Path.Combine(string.IsNullOrEmpty(tempFolder) ? Path.GetTempPath() : tempFolder, GetType().Name + ".steps");
                var session = ((InstallerSession)InstallerEnvironment.Session).Session;
                var rollback = session.GetMode(InstallRunMode.Rollback);
                if (rollback || session.GetMode(InstallRunMode.Commit))
                {
                    var ranSteps = (File.Exists(ranStepsFile) ? File.ReadAllLines(ranStepsFile) : new string[0]).Select(index => _actionSteps[int.Parse(index)]);
                    foreach (var step in rollback ? ranSteps.Reverse() : ranSteps)
                    {
                        InvokeStep(step, actionStep =>
                        {
                            (rollback ? (Action)actionStep.RollbackAction : actionStep.CommitAction)();
                            return ActionResult.Success;
                        });
                    }
                    File.Delete(ranStepsFile);
                    return ActionResult.Success;
                }

                File.WriteAllText(ranStepsFile, string.Empty);
                for (var index = 0; index < _actionSteps.Length; index++)
                {
                    var step = _actionSteps[index];
                    if (!step.ShouldExecute)
                    {
                        continue;
                    }
                    File.AppendAllText(ranStepsFile, index + Environment.NewLine);
                    if (!string.IsNullOrEmpty(step.ExecuteProgressBarText))
                    {
                        installerEnvironment.InstallationProgressConsumer.ReportProgress(step.ExecuteProgressBarText);
                    }
                    var result = InvokeStep(step, actionStep => actionStep.ExecuteAction());
                    if (result != ActionResult.Success)
                    {
                        return result;
                    }
                }
                return ActionResult.Success;
            }
            catch (Exception exception)
            {
                return InstallerEnvironment.Fail(this, exception);
            }
        }

        protected void Log(string message, EventSeverity severity) => InstallerEnvironment.Logger.Write(message, severity);

        protected virtual void InitializeActionStepProperties()
            => ActionStepProperties = ActionPropertiesSerializer.Deserialize<TActionProperties>(InstallerEnvironment.Session["CustomActionData"]);

        protected virtual ActionResult InvokeStep(IAggregatedActionStep<TInstallerEnvironment, TActionProperties> step, Func<IAggregatedActionStep<TInstallerEnvironment, TActionProperties>, ActionResult> invokeStepCore)
            => invokeStepCore(step);
    }
}
