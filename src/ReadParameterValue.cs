/*
 * Carries one parameter's read-back values; each integer field stays at int.MinValue until
 * assigned, SignFlag starts true and Description starts empty.
 */
namespace DriveSupport
{
        public class ReadParameterValue
        {
            public int Value = int.MinValue;
            public int Max = int.MinValue;
            public int Min = int.MinValue;
            public int Boundary = int.MinValue;
            public int DisplaySymbol = int.MinValue;
            public int Unit = int.MinValue;
            public int Decimal = int.MinValue;
            public bool SignFlag = true;
            public string Description = "";
        }
    
}
