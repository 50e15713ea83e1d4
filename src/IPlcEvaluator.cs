/*
 * Defines what an evaluator can read and write: drive parameters by group, number and modifier,
 * named properties, indexed bool, int and global int variables, input and output pins addressed by
 * label, and helpers for random numbers, named lookups and square roots. Parameter writes accept
 * either an integer or a string, and output pins take a value with a separate decimal value.
 */
namespace DriveSupport
{
    public interface IPlcEvaluator
    {
        int ParamValue(int group, int param, string modifier);
        int GetProperty(string name);
        void SetParamValue(int group, int param, string modifier, int value);
        void SetParamValue(int group, int param, string modifier, string value);
        void SetBoolVar(int varIndex, bool value);
        void SetIntVar(int varIndex, int value);
        void SetGlobalIntVar(int varIndex, int value);
        
        bool GetBoolVar(int varIndex);
        int GetIntVar(int varIndex);
        int GetGlobalIntVar(int varIndex);
        int GetRandom(int min, int max);
        int GetLookup(string name, int index);
        int GetSqrtVal(int val);
        bool IsEnabled();
        bool IsSigned();

        bool PinExists(string pinLabel);
        int GetInputPinValue(string pinLabel);
        void SetOutputPinValue(string pinLabel, int value, int decimalvalue);
    }
}
