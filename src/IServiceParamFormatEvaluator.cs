namespace DriveSupport
{
    /// <summary>
    /// A smaller evaluator offering per-subindex values, absolute results and drive details.
    /// </summary>
    public interface IServiceParamFormatEvaluator
    {
        int GetCurrentValue(int subIndex);
        int GetAbsResult(int val);
        bool IsKw();
        int DriveCode { get; }
    }
}
