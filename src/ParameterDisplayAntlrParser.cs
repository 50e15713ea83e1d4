/*
 * Turns a parameter's display-format text into a value: output() chooses between a LOOKUP of a
 * numeric argument, the drive description and a plain numeric expression, and the inherited
 * expression parsing calls back into functionAtom for each named atom. Every value comes from the
 * IParamFormatEvaluator given through SetEvaluator, which must happen before output() is called,
 * since every branch dereferences that field.
 */
using Antlr.Runtime;

namespace DriveSupport
{
    /// <summary>
    /// Evaluates a display-format specifier of a range parameter, for example
    /// "CURRENT(0) / 10" or "LOOKUP(CURRENT(0))":
    ///   output : 'LOOKUP' '(' numeric ')' | 'DRIVE_DESCRIPTION' | numeric ;
    /// with CURRENT(i), MAX(i), MIN(i), BOUNDARY(i), SYMBOL(i), ABS(x) and DRIVE_CODE as atoms.
    /// </summary>
    public class ParameterDisplayAntlrParser : AntlrExpressionParser
    {
        public static readonly string[] tokenNames = Names("CURRENT", "MAX", "MIN", "BOUNDARY", "SYMBOL", "LOOKUP", "ABS",
            "DRIVE_CODE", "DRIVE_DESCRIPTION");

        private IParamFormatEvaluator evaluator;

        public ParameterDisplayAntlrParser(ITokenStream input) : base(input)
        {
        }

        public override string[] TokenNames
        {
            get { return tokenNames; }
        }

        public void SetEvaluator(IParamFormatEvaluator e)
        {
            evaluator = e;
        }

        public class output_return
        {
            public object value;
        }

        public output_return output()
        {
            output_return ret = new output_return();
            try
            {
                if (At("LOOKUP"))
                {
                    input.Consume();
                    ret.value = evaluator.Lookup(Argument());
                }
                else if (At("DRIVE_DESCRIPTION"))
                {
                    input.Consume();
                    ret.value = evaluator.DriveDescription;
                }
                else
                {
                    ret.value = numeric();
                }
            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            return ret;
        }

        protected override int functionAtom()
        {
            // The name is read before any Consume, because afterwards LT(1) is the next token, and
            // the switch below depends on it.
            string name = input.LT(1).Text;
            if (At("DRIVE_CODE"))
            {
                input.Consume();
                return evaluator.DriveCode;
            }
            if (At("CURRENT") || At("MAX") || At("MIN") || At("BOUNDARY") || At("SYMBOL") || At("ABS"))
            {
                input.Consume();
                int arg = Argument();
                switch (name)
                {
                    case "CURRENT": return evaluator.GetCurrentValue(arg);
                    case "MAX": return evaluator.GetMax(arg);
                    case "MIN": return evaluator.GetMin(arg);
                    case "BOUNDARY": return evaluator.GetBoundary(arg);
                    case "SYMBOL": return evaluator.GetSymbol(arg);
                    // Of the six names the if above admits, only ABS is left for this default.
                    default: return evaluator.GetAbsResult(arg);
                }
            }
            // NoViableAltException is a RecognitionException, so when this runs under output() its
            // catch reports it.
            throw new NoViableAltException("", 0, 0, input);
        }
    }
}
