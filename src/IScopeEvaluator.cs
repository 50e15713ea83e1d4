namespace DriveSupport
{
    /// <summary>
    /// Exposes drive details plus a counted, indexed list of LoggableItemDefinition entries.
    /// </summary>
    public interface IScopeEvaluator
    {
        bool IsKw();
        int DriveCode { get; }
        int DrivePower { get; }
        int Count { get; }
        LoggableItemDefinition this[int index] { get; }
    }
}
