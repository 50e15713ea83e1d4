/*
 * Executes a PLC block's simulation script one statement at a time: statement() handles the
 * statements that write variables, output pins and parameters, while boolAtom and functionAtom
 * supply the readable atoms to the inherited expression parsing, and every read and write goes
 * through the IPlcEvaluator given by SetEvaluator. Each statement is parsed in full whatever its
 * condition, so the token stream moves past it, but its writes reach the evaluator only when
 * ConditionTrue is set. functionAtom tries boolAtom first, so the boolean atoms also serve as
 * numbers. SetEvaluator has to be called before any parsing, since every atom and write
 * dereferences the evaluator.
 */
using Antlr.Runtime;

namespace DriveSupport
{
    /// <summary>
    /// Runs the simulation script of a PLC function block, with a function for each IPlcEvaluator
    /// member. Statements set variables, output pins and parameters; the value of the last
    /// statement is the script's value. For example
    ///   "SET_OUTPUT_PIN(OUT, INPUT_PIN(IN1) + INPUT_PIN(IN2), 0); INPUT_PIN(IN1) + INPUT_PIN(IN2)"
    /// </summary>
    public class PlcAntlrParser : AntlrExpressionParser
    {
        public static readonly string[] tokenNames = Names("if", "{", "}", "else", ",", ").", "\"",
            "PARAM_VALUE", "SET_PARAM_VALUE", "GET_PROPERTY", "SET_BOOL_VAR", "SET_INT_VAR", "SET_GLOBAL_INT_VAR",
            "GET_BOOL_VAR", "GET_INT_VAR", "GET_GLOBAL_INT_VAR", "RANDOM", "LOOKUP", "SQRT", "IS_ENABLED", "IS_SIGNED",
            "PIN_EXISTS", "INPUT_PIN", "SET_OUTPUT_PIN");

        private IPlcEvaluator evaluator;

        public PlcAntlrParser(ITokenStream input) : base(input)
        {
        }

        public override string[] TokenNames
        {
            get { return tokenNames; }
        }

        public void SetEvaluator(IPlcEvaluator e)
        {
            evaluator = e;
        }

        protected override int statement(bool ConditionTrue)
        {
            // ret is the statement's value: 0 for SET_BOOL_VAR and for the string form of
            // SET_PARAM_VALUE, otherwise the integer that was written or evaluated, which for
            // SET_OUTPUT_PIN is the pin value and not decimalValue.
            int ret = 0;
            // Read before Consume, so the SET_INT_VAR branch can still tell its two keywords
            // apart.
            string name = input.LT(1).Text;
            if (At("SET_BOOL_VAR"))
            {
                input.Consume();
                Expect(LPAREN);
                int index = numeric();
                Expect(",");
                bool value = expr();
                Expect(RPAREN);
                if (ConditionTrue) evaluator.SetBoolVar(index, value);
            }
            else if (At("SET_INT_VAR") || At("SET_GLOBAL_INT_VAR"))
            {
                input.Consume();
                Expect(LPAREN);
                int index = numeric();
                Expect(",");
                ret = numeric();
                Expect(RPAREN);
                // With ConditionTrue false neither setter runs, though index and value were parsed
                // and ret is still returned.
                if (ConditionTrue && name == "SET_INT_VAR") evaluator.SetIntVar(index, ret);
                else if (ConditionTrue) evaluator.SetGlobalIntVar(index, ret);
            }
            else if (At("SET_OUTPUT_PIN"))
            {
                input.Consume();
                Expect(LPAREN);
                string pin = Name();
                Expect(",");
                ret = numeric();
                Expect(",");
                int decimalValue = numeric();
                Expect(RPAREN);
                if (ConditionTrue) evaluator.SetOutputPinValue(pin, ret, decimalValue);
            }
            else if (At("SET_PARAM_VALUE"))
            {
                input.Consume();
                Expect(LPAREN);
                // Group and parameter are INT literals, not expressions; int.Parse throws
                // OverflowException for a literal beyond Int32, and that is not a
                // RecognitionException.
                int group = int.Parse(Expect(INT).Text);
                Expect(",");
                int param = int.Parse(Expect(INT).Text);
                Expect(").");
                // The modifier after ')' decides the form: a PARAM_STRING_MODIFIER is followed by
                // '=' and a quoted STRING, and any other token must be a PARAM_INT_MODIFIER
                // followed by '=' and a numeric expression.
                if (input.LA(1) == PARAM_STRING_MODIFIER)
                {
                    string modifier = Expect(PARAM_STRING_MODIFIER).Text;
                    Expect(ASSIGN);
                    Expect("\"");
                    string text = Expect(STRING).Text;
                    Expect("\"");
                    if (ConditionTrue) evaluator.SetParamValue(group, param, modifier, text);
                }
                else
                {
                    string modifier = Expect(PARAM_INT_MODIFIER).Text;
                    Expect(ASSIGN);
                    ret = numeric();
                    if (ConditionTrue) evaluator.SetParamValue(group, param, modifier, ret);
                }
            }
            else
            {
                ret = numeric();
            }
            // A trailing semicolon is optional; when present it is consumed here so the next
            // statement starts at its keyword.
            if (input.LA(1) == SEMI) input.Consume();
            return ret;
        }

        protected override bool boolAtom(out bool value)
        {
            // Returns false, with value false and no token consumed, when the lookahead is none of
            // the four boolean atoms, leaving functionAtom free to try its own names on the same
            // token.
            value = false;
            if (At("GET_BOOL_VAR"))
            {
                input.Consume();
                value = evaluator.GetBoolVar(Argument());
            }
            else if (At("IS_ENABLED"))
            {
                input.Consume();
                value = evaluator.IsEnabled();
            }
            else if (At("IS_SIGNED"))
            {
                input.Consume();
                value = evaluator.IsSigned();
            }
            else if (At("PIN_EXISTS"))
            {
                input.Consume();
                Expect(LPAREN);
                value = evaluator.PinExists(Name());
                Expect(RPAREN);
            }
            else
            {
                return false;
            }
            return true;
        }

        protected override int functionAtom()
        {
            // name stays valid after boolAtom fails, because boolAtom consumes nothing in that
            // case.
            string name = input.LT(1).Text;
            bool flag;
            if (boolAtom(out flag))
            {
                // A boolean atom counts as 1 or 0 here, so IS_ENABLED gives 1 in a numeric
                // expression when the evaluator reports enabled.
                return flag ? 1 : 0;
            }
            if (At("PARAM_VALUE"))
            {
                input.Consume();
                Expect(LPAREN);
                int group = int.Parse(Expect(INT).Text);
                Expect(",");
                int param = int.Parse(Expect(INT).Text);
                Expect(").");
                // Only an integer modifier is read here; the string form appears only in
                // SET_PARAM_VALUE.
                return evaluator.ParamValue(group, param, Expect(PARAM_INT_MODIFIER).Text);
            }
            if (At("GET_PROPERTY") || At("INPUT_PIN"))
            {
                input.Consume();
                Expect(LPAREN);
                string label = Name();
                Expect(RPAREN);
                return name == "INPUT_PIN" ? evaluator.GetInputPinValue(label) : evaluator.GetProperty(label);
            }
            if (At("GET_INT_VAR") || At("GET_GLOBAL_INT_VAR") || At("SQRT"))
            {
                input.Consume();
                int arg = Argument();
                if (name == "GET_INT_VAR") return evaluator.GetIntVar(arg);
                if (name == "GET_GLOBAL_INT_VAR") return evaluator.GetGlobalIntVar(arg);
                // SQRT is the only one of the three keywords left after the two checks above.
                return evaluator.GetSqrtVal(arg);
            }
            if (At("RANDOM"))
            {
                input.Consume();
                Expect(LPAREN);
                int min = numeric();
                Expect(",");
                int max = numeric();
                Expect(RPAREN);
                // min and max are full numeric expressions, parsed in that order before the
                // evaluator picks the value.
                return evaluator.GetRandom(min, max);
            }
            if (At("LOOKUP"))
            {
                input.Consume();
                Expect(LPAREN);
                string table = Name();
                Expect(",");
                int index = numeric();
                Expect(RPAREN);
                return evaluator.GetLookup(table, index);
            }
            throw new NoViableAltException("", 0, 0, input);
        }
    }
}
