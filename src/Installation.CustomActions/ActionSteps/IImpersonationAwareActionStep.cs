namespace Installation.CustomActions.ActionSteps
{
    /// <summary>
    /// Represents Impersonation aware action step
    /// </summary>
    public interface IImpersonationAwareActionStep
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="IImpersonationAwareActionStep"/> should impersonate.
        /// </summary>
        /// <value>
        ///   <c>true</c> if should impersonate; otherwise, <c>false</c>.
        /// </value>
        bool Impersonate { get; }
    }
}
