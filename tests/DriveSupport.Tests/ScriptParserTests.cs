using Antlr.Runtime;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Each parser of the definition-file scripts, fed through its lexer as the library feeds it.
    /// </summary>
    public class ScriptParserTests
    {
        private readonly ScriptEvaluator evaluator = new ScriptEvaluator();

        private ParameterAntlrParser Parameter(string text)
        {
            ParameterAntlrParser parser = new ParameterAntlrParser(new CommonTokenStream(new ParameterAntlrLexer(new ANTLRStringStream(text))));
            parser.SetEvaluator(evaluator);
            return parser;
        }

        [Fact]
        public void ParameterScriptsReadConditionsAndWriteParameters()
        {
            evaluator.Params["1,5,VAL"] = 3;
            Assert.True(Parameter("PARAM_VALUE(1,5).VAL == 3 && IS_KW").expr());
            Assert.False(Parameter("(PARAM_VALUE(1,5).VAL > 3) || false").expr());
            Assert.Equal(0x10 + 0x1F, Parameter("0x10 + 1Fh").processed_value());
            Assert.Equal(20, Parameter("if (PARAM_VALUE(1,5).VAL != 3) { 10; } else { 20; }").processed_value());

            Parameter("if (true) { SET_PARAM_VALUE(1,6).VAL = 0x0A;; } else { SET_PARAM_VALUE(1,6).VAL = 5;; }").processed_value();
            Parameter("SET_PARAM_VALUE(1,7).TEXT = \"50.0 Hz\";").processed_value();
            Assert.Equal(10, evaluator.Written["1,6,VAL"]);
            Assert.Equal("50.0 Hz", evaluator.Written["1,7,TEXT"]);
        }

        [Fact]
        public void RangeScriptsChooseRangeAndUnitByCondition()
        {
            ParameterRangeAntlrParser Range(string text)
            {
                ParameterRangeAntlrParser parser = new ParameterRangeAntlrParser(new CommonTokenStream(new ParameterRangeAntlrLexer(new ANTLRStringStream(text))));
                parser.SetEvaluator(evaluator);
                return parser;
            }
            evaluator.Kw = false;
            Assert.Equal("0 .. 670, 999", Range("if (IS_KW) { 0 .. 500; } else { 0 .. 670, 999; }").range_selection(true));
            Assert.Equal("-100 .. 100", Range("-100 .. 100").range_selection(true));
            Assert.Equal("HP", Range("if (IS_KW) { kW; } else { HP; }").unit_selection(true));
        }

        [Fact]
        public void ServiceScriptsEvaluateValueAndDisplay()
        {
            ServiceParamItemAntlrParser item = new ServiceParamItemAntlrParser(new CommonTokenStream(new ServiceParamItemAntlrLexer(new ANTLRStringStream("if (IS_KW) { 10; } else { 0x0F; }"))));
            item.SetEvaluator(evaluator);
            Assert.Equal(10, item.processed_value());

            evaluator.Current = 40;
            ServiceParameterDisplayAntlrParser display = new ServiceParameterDisplayAntlrParser(new CommonTokenStream(new ServiceParameterDisplayAntlrLexer(new ANTLRStringStream("ABS(CURRENT(0) - 100) / 2"))));
            display.SetEvaluator(evaluator);
            Assert.Equal(30, display.output().o);
        }

        [Fact]
        public void DisplayAndMonitorScriptsFormatValues()
        {
            ParameterDisplayAntlrParser.output_return Display(string text)
            {
                ParameterDisplayAntlrParser parser = new ParameterDisplayAntlrParser(new CommonTokenStream(new ParameterDisplayAntlrLexer(new ANTLRStringStream(text))));
                parser.SetEvaluator(evaluator);
                return parser.output();
            }
            evaluator.Current = 123;
            Assert.Equal(12, Display("CURRENT(0) / 10").value);
            Assert.Equal(124 % 10, Display("CURRENT(1) % 10").value);
            Assert.Equal("entry 3", Display("LOOKUP(SYMBOL(0))").value);
            Assert.Equal("test drive", Display("DRIVE_DESCRIPTION").value);
            Assert.Equal(500 - 7, Display("MAX(0) - BOUNDARY(0)").value);

            MonitorAntlrParser monitor = new MonitorAntlrParser(new CommonTokenStream(new MonitorAntlrLexer(new ANTLRStringStream("(CURRENT << 1) + SYMBOL"))));
            monitor.SetEvaluator(evaluator);
            Assert.Equal(249, monitor.output().value);
        }

        [Fact]
        public void ScopeScriptsUsePowerUnits()
        {
            int Scope(string text)
            {
                ScopeChannelItemAntlrParser parser = new ScopeChannelItemAntlrParser(new CommonTokenStream(new ScopeChannelItemAntlrLexer(new ANTLRStringStream(text))));
                parser.SetEvaluator(evaluator);
                return parser.processed_value();
            }
            Assert.Equal(750, Scope("if (IS_KW) { DRIVE_POWER * 10; } else { 1341; }"));
            evaluator.Kw = false;
            Assert.Equal(1341, Scope("if (IS_KW) { DRIVE_POWER * 10; } else { 1341; }"));
            Assert.Equal(0x1234 & 0xFF, Scope("DRIVE_CODE & 0xFF"));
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

            Assert.Equal(12, parser.processed_value());
            Assert.Equal(1, evaluator.Written["OUT"]);
            Assert.Equal(true, evaluator.Written["bool1"]);
            Assert.Equal(8, evaluator.Written["1,3,VAL"]);
        }
    }
}
