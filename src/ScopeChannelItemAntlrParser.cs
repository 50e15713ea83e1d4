/*
 * Evaluates a scope channel expression with three atoms, IS_KW as the only boolean and DRIVE_CODE
 * and DRIVE_POWER as integers, each read from the IScopeEvaluator set through SetEvaluator before
 * parsing.
 */
using Antlr.Runtime;

namespace DriveSupport
{
    /// <summary>
    /// Evaluates a value of a scope channel (minimum, maximum, resolution, default, scaling), for
    /// example "if (IS_KW) { 1000; } else { 1341; }", with DRIVE_CODE, DRIVE_POWER and IS_KW.
    /// </summary>
    public class ScopeChannelItemAntlrParser : AntlrExpressionParser
    {
        public static readonly string[] tokenNames = Names("if", "{", "}", "else", "DRIVE_CODE", "IS_KW", "DRIVE_POWER");

        private IScopeEvaluator evaluator;

        public ScopeChannelItemAntlrParser(ITokenStream input) : base(input)
        {
        }

        public override string[] TokenNames
        {
            get { return tokenNames; }
        }

        public void SetEvaluator(IScopeEvaluator e)
        {
            evaluator = e;
        }

        protected override bool boolAtom(out bool value)
        {
            value = false;
            // Any other token returns false and stays unconsumed, as it is not a boolean atom.
            if (!At("IS_KW")) return false;
            input.Consume();
            value = evaluator.IsKw();
            return true;
        }

        protected override int functionAtom()
        {
            if (At("DRIVE_CODE"))
            {
                input.Consume();
                return evaluator.DriveCode;
            }
            if (At("DRIVE_POWER"))
            {
                input.Consume();
                return evaluator.DrivePower;
            }
            // Any other name throws, so a channel expression can use no further atoms.
            throw new NoViableAltException("", 0, 0, input);
        }
    }
}
