/*
 * Evaluates one monitor display-format expression into a value: output parses a numeric expression
 * through the base class, which calls functionAtom for each named atom, and functionAtom answers
 * from the IMonitorEvaluator handed to SetEvaluator. The evaluator must therefore be set before
 * output runs.
 */
using Antlr.Runtime;

namespace DriveSupport
{
    /// <summary>
    /// Evaluates a display-format specifier of a monitor variable, for example "CURRENT / 10":
    ///   output : numeric ;
    /// with CURRENT, MAX, MIN, BOUNDARY, SYMBOL and DRIVE_CODE as atoms.
    /// </summary>
    public class MonitorAntlrParser : AntlrExpressionParser
    {
        public static readonly string[] tokenNames = Names("CURRENT", "MAX", "MIN", "BOUNDARY", "SYMBOL", "DRIVE_CODE");

        private IMonitorEvaluator evaluator;

        public MonitorAntlrParser(ITokenStream input) : base(input)
        {
        }

        public override string[] TokenNames
        {
            get { return tokenNames; }
        }

        public void SetEvaluator(IMonitorEvaluator e)
        {
            evaluator = e;
        }

        public class output_return
        {
            public object value;
        }

        /// <summary>
        /// On a parse error the error is reported and the parser recovers, and value is left null
        /// rather than holding a partial result.
        /// </summary>
        public output_return output()
        {
            output_return ret = new output_return();
            try
            {
                ret.value = numeric();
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
            // The text is taken before Consume, since consuming moves LT(1) on to the next token.
            string name = input.LT(1).Text;
            if (At("CURRENT") || At("MAX") || At("MIN") || At("BOUNDARY") || At("SYMBOL") || At("DRIVE_CODE"))
            {
                input.Consume();
                switch (name)
                {
                    case "CURRENT": return evaluator.InternalValue;
                    case "MAX": return evaluator.InternalMax;
                    case "MIN": return evaluator.InternalMin;
                    case "BOUNDARY": return evaluator.BoundaryAndDecimal;
                    case "SYMBOL": return evaluator.Symbol;
                    // Only DRIVE_CODE reaches here, as the guard admits just the six names.
                    default: return evaluator.DriveCode;
                }
            }
            throw new NoViableAltException("", 0, 0, input);
        }
    }
}
