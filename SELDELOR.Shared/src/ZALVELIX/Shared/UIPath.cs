/*
 * Provides one shared compile-time constant holding a relative, backslash-separated path.
 */
namespace SELDELOR.ZALVELIX.Shared
{
    public static class UIPath
    {
        /// <summary>
        /// The verbatim string keeps backslashes literal, and const values are embedded into
        /// callers when they compile.
        /// </summary>
        public const string UpdateReporter = @"Deployments\UI\UpdateReporter\1.0.0.0";
    }
}
