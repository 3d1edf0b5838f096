// The example host: does msiexec's part for the custom actions of Installation.CustomActions.CustomActions.
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.Host
{
    /// <summary>
    /// Exit code 2 means bad arguments or a package that cannot be opened, 1 means an action
    /// returned Failure or UserExit, and 0 covers everything else, including a stop after
    /// SkipRemainingActions.
    /// </summary>
    internal static class Program
    {
        private const string Usage =
            "usage: Installation.Host <package-file> <action> [<action> ...]\n" +
            "  Opens the package and runs each [CustomAction] method of Installation.CustomActions.CustomActions in order,\n" +
            "  printing '<action>: <ActionResult>'; stops after Failure, UserExit or SkipRemainingActions.\n" +
            "  An action is immediate; deferred:<action>, rollback:<action> and commit:<action> run it with the run mode\n" +
            "  Scheduled, Rollback or Commit and CustomActionData = the value of the property named after the action.";

        /// <summary>
        /// The empty entry at index 0 stands for an argument with no prefix; Main turns the other
        /// positions into run modes.
        /// </summary>
        private static readonly string[] Modes = { "", "deferred", "rollback", "commit" };

        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var actions = Assembly.Load("Installation.CustomActions").GetType("Installation.CustomActions.CustomActions", true);
            // The split happens at the first colon only: "rollback:Undo" gives method Undo with
            // index 2, "Undo" gives index 0, and an unknown prefix such as "late:Undo" gives -1.
            var steps = args.Skip(1).Select(argument => argument.Split(new[] { ':' }, 2))
                .Select(parts => Tuple.Create(actions.GetMethod(parts.Last(), BindingFlags.Public | BindingFlags.Static), Array.IndexOf(Modes, parts.Length == 1 ? "" : parts[0])))
                .ToArray();
            // Every argument is checked before the package is opened, so one bad name stops the
            // run before any action executes; the found index is shifted by one because args[0] is
            // the package.
            var unknown = Array.FindIndex(steps, step => step.Item1?.IsDefined(typeof(CustomActionAttribute), false) != true || step.Item2 < 0);
            if (unknown >= 0)
            {
                Console.Error.WriteLine("no custom action '{0}'\n{1}", args[unknown + 1], Usage);
                return 2;
            }
            Session session;
            try
            {
                session = Installer.OpenPackage(args[0], true);
            }
            catch (InstallerException e)
            {
                Console.Error.WriteLine("{0}: {1}", args[0], e.Message);
                return 2;
            }
            using (session)
            {
                foreach (var step in steps)
                {
                    // Indexes 1, 2 and 3 become Scheduled, Scheduled + 1 and Scheduled + 2, which
                    // have to be the Scheduled, Rollback and Commit modes named in the usage text.
                    var result = Run(session, step.Item1, step.Item2 == 0 ? (InstallRunMode?)null : InstallRunMode.Scheduled + step.Item2 - 1);
                    Console.WriteLine("{0}: {1}", step.Item1.Name, result);
                    if (result == ActionResult.Failure || result == ActionResult.UserExit)
                    {
                        return 1;
                    }
                    if (result == ActionResult.SkipRemainingActions)
                    {
                        break;
                    }
                }
            }
            return 0;
        }

        // Each action gets a session object of its own, as Windows Installer gives it; a deferred one sees only its
        // CustomActionData and the run mode.
        private static ActionResult Run(Session session, MethodInfo method, InstallRunMode? mode)
        {
            // For deferred:Install, the value of the property Install is copied into
            // CustomActionData before the mode is set.
            if (mode != null)
            {
                session["CustomActionData"] = session[method.Name];
                session.SetMode(mode.Value, true);
            }
            try
            {
                // With ownsHandle false, disposing this wrapper leaves the handle open for the
                // steps that follow.
                using (var actionSession = Session.FromHandle(session.Handle, false))
                {
                    return (ActionResult)method.Invoke(null, new object[] { actionSession });
                }
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps whatever the action throws, so the inner exception is logged
                // and the step counts as Failure, which makes Main exit with 1.
                session.Log("Exception thrown by custom action:");
                session.Log(e.InnerException.ToString());
                return ActionResult.Failure;
            }
            finally
            {
                // This runs even after an exception, so a later immediate step sees neither the
                // run mode nor the data.
                if (mode != null)
                {
                    session.SetMode(mode.Value, false);
                    session["CustomActionData"] = "";
                }
            }
        }
    }
}
