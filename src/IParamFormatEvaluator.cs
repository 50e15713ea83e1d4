namespace DriveSupport
{
    /// <summary>
    /// Supplies per-subindex current, maximum and minimum values, byte-sized boundary and symbol
    /// codes, a string lookup by index, and drive identification.
    /// </summary>
    public interface IParamFormatEvaluator
    {
        int GetCurrentValue(int subIndex);
        int GetMax(int subIndex);
        int GetMin(int subIndex);

        byte GetBoundary(int subIndex);
        byte GetSymbol(int subIndex);
        string Lookup(int lookupIndex);
        int GetAbsResult(int val);

        int DriveCode { get; }
        string DriveDescription { get; }
    }
}
