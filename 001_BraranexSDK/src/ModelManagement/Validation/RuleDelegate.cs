namespace Braranex.SDK.ModelManagement.Validation
{
    /// <summary>
    /// Validation rule; returns <c>true</c> if the rule is satisfied, otherwise
    /// returns <c>false</c> and the error message.
    /// </summary>
    public delegate bool RuleDelegate(out string errorMessage);
}
