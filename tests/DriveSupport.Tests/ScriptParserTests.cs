/*
 * Feeds script text through an ANTLR string stream, lexer, token stream and parser, and gives the
 * parser the ScriptEvaluator. Each fact then checks processed_value and what the evaluator
 * recorded. xUnit builds a new instance per fact, so each fact starts with an empty evaluator.
 */
using Antlr.Runtime;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Grammar branches of the definition-file scripts that the sample definitions do not reach,
    /// fed through the lexers as the library feeds them.
    /// </summary>
    public class ScriptParserTests
    {
        private readonly ScriptEvaluator evaluator = new ScriptEvaluator();

        [Fact]
        public void ParameterScriptsTakeElseIfChainsAndHexSuffixes()
        {
            // Makes a fresh lexer and parser for each text while sharing the evaluator, so the
            // parameter set below is visible to all three scripts.
            int Value(string text)
            {
                ParameterAntlrParser parser = new ParameterAntlrParser(new CommonTokenStream(new ParameterAntlrLexer(new ANTLRStringStream(text))));
                parser.SetEvaluator(evaluator);
                return parser.processed_value();
            }
            evaluator.Params["1,5,VAL"] = 3;
            // 0x10 is 16 and 1Fh is 31, so the prefix and suffix hex forms sum to 47.
            Assert.Equal(0x10 + 0x1F, Value("0x10 + 1Fh"));
            // The parameter reads 3, so the first chain takes its else-if branch for 20, and the
            // second chain, matching nothing, falls to its else for 30.
            Assert.Equal(20, Value("if (PARAM_VALUE(1,5).VAL == 1) { 10; } else if (PARAM_VALUE(1,5).VAL == 3) { 20; } else { 30; }"));
            Assert.Equal(30, Value("if (PARAM_VALUE(1,5).VAL == 1) { 10; } else if (PARAM_VALUE(1,5).VAL == 2) { 20; } else { 30; }"));
        }

        [Fact]
        public void PlcScriptsRunStatementsOnlyInTakenBranches()
        {
            evaluator.Pins["IN1"] = 5;
            evaluator.Params["1,2,VAL"] = 7;
            PlcAntlrParser parser = new PlcAntlrParser(new CommonTokenStream(new PlcAntlrLexer(new ANTLRStringStream(
                "SET_INT_VAR(0, INPUT_PIN(IN1) + PARAM_VALUE(1,2).VAL); " +
                "if (GET_INT_VAR(0) > 10 && PIN_EXISTS(IN1)) { SET_OUTPUT_PIN(OUT, 1, 0); SET_BOOL_VAR(1, true); } " +
                "else { SET_OUTPUT_PIN(OUT, 0, 0); } " +
                "SET_PARAM_VALUE(1,3).VAL = LOOKUP(table, 4); GET_INT_VAR(0)"))));
            parser.SetEvaluator(evaluator);

            // Variable 0 becomes 5 + 7 = 12. Since 12 > 10 and IN1 exists, only the if branch
            // runs, writing OUT = 1 and bool1. LOOKUP returns 4 * 2 = 8 for parameter 1,3, and the
            // final GET_INT_VAR(0) gives the result 12.
            Assert.Equal(12, parser.processed_value());
            Assert.Equal(1, evaluator.Written["OUT"]);
            Assert.Equal(true, evaluator.Written["bool1"]);
            Assert.Equal(8, evaluator.Written["1,3,VAL"]);
        }
    }
}
