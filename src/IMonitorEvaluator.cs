/*
 * Exposes six read-only integers, among them a value, its maximum and minimum, and a drive code.
 */
namespace DriveSupport
{
    public interface IMonitorEvaluator
    {
        int InternalValue { get; }
        int InternalMax { get; }
        int InternalMin { get; }
        int BoundaryAndDecimal { get; }
        int Symbol { get; }
        int DriveCode { get; }
    }
}
