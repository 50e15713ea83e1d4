/*
 * Lets the script parsers run without a drive. Parameter and pin reads come from the public
 * dictionaries, and writes land in Written under the keys the reads use. The remaining queries
 * return fixed or simply derived answers, such as the name length, twice the index or the
 * truncated square root.
 */
using System.Collections.Generic;
using DriveSupport;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Answers the script parsers from dictionaries and records what the scripts write.
    /// </summary>
    public class ScriptEvaluator : IParamEvaluator, IPlcEvaluator
    {
        /// <summary>
        /// Parameters are keyed "group,param,modifier", so PARAM_VALUE(1,5).VAL reads "1,5,VAL"; a
        /// missing key throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, int> Params = new Dictionary<string, int>();
        public Dictionary<string, object> Written = new Dictionary<string, object>();
        public Dictionary<string, int> Pins = new Dictionary<string, int>();
        /// <summary>
        /// Four int variable slots; an index outside 0 to 3 throws IndexOutOfRangeException.
        /// GetBoolVar reads these slots, not the "bool" entries that SetBoolVar writes.
        /// </summary>
        public int[] Vars = new int[4];

        public int ParamValue(int group, int param, string modifier) { return Params[group + "," + param + "," + modifier]; }
        public void SetParamValue(int group, int param, string modifier, int value) { Written[group + "," + param + "," + modifier] = value; }
        public void SetParamValue(int group, int param, string modifier, string value) { Written[group + "," + param + "," + modifier] = value; }
        public bool IsKw() { return true; }
        public int DriveCode { get { return 0x1234; } }
        public int DriveSubCode { get { return 2; } }

        public int GetProperty(string name) { return name.Length; }
        public void SetBoolVar(int varIndex, bool value) { Written["bool" + varIndex] = value; }
        public void SetIntVar(int varIndex, int value) { Vars[varIndex] = value; }
        public void SetGlobalIntVar(int varIndex, int value) { Written["global" + varIndex] = value; }
        public bool GetBoolVar(int varIndex) { return Vars[varIndex] != 0; }
        public int GetIntVar(int varIndex) { return Vars[varIndex]; }
        public int GetGlobalIntVar(int varIndex) { return 0; }
        public int GetRandom(int min, int max) { return min; }
        public int GetLookup(string name, int index) { return index * 2; }
        public int GetSqrtVal(int val) { return (int)System.Math.Sqrt(val); }
        public bool IsEnabled() { return true; }
        public bool IsSigned() { return false; }
        public bool PinExists(string pinLabel) { return Pins.ContainsKey(pinLabel); }
        public int GetInputPinValue(string pinLabel) { return Pins[pinLabel]; }
        public void SetOutputPinValue(string pinLabel, int value, int decimalvalue) { Written[pinLabel] = value; }
    }
}
