namespace DriveSupport
{
    /// <summary>
    /// Reads parameters addressed by group, parameter number and modifier string, and writes them
    /// as either integers or strings, alongside drive codes.
    /// </summary>
    public interface IParamEvaluator
    {
        int ParamValue(int group, int param, string modifier);
        void SetParamValue(int group, int param, string modifier, int value);
        void SetParamValue(int group, int param, string modifier, string value);
        bool IsKw();
        int DriveCode { get; }
        int DriveSubCode { get; }
    }
}
