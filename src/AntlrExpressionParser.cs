/*
 * Evaluates drive scripts while it parses them, reading tokens from the shared ANTLR input stream
 * with one token of lookahead. The token types 4 to 32 are fixed constants, and each grammar's
 * keywords are looked up by their quoted text in a table that Names builds. Conditions drive a
 * ConditionTrue flag down through selective and block, so tokens are always consumed but writes
 * can be suppressed. The numeric rules form a precedence ladder that ends in numericAtom, which
 * hands unknown tokens to the grammar's functionAtom. A subclass hooks in through functionAtom,
 * boolAtom and statement.
 */
using System;
using Antlr.Runtime;

namespace DriveSupport
{
    /// <summary>
    /// Recursive-descent parser shared by the display, monitor, scope and PLC scripts. Like the
    /// other script parsers it evaluates while it parses: conditions return bool, numeric rules
    /// return int, and writes happen only where every enclosing condition holds. A grammar adds its
    /// own functions in functionAtom, boolAtom and statement.
    ///   processed_value : (selective | statement)+ ;
    ///   selective : 'if' '(' expr ')' '{' (selective | statement)+ '}' ('else' ('{' ... '}' | selective))? ;
    ///   statement : numeric ';'? ;
    ///   expr : subExpr (('||' | '&amp;&amp;') subExpr)* ;
    ///   subExpr : '(' expr ')' | int_comparison | TRUE | FALSE | boolAtom ;
    ///   numeric : or / xor / and / shift / add_sub / mult_div, then INT | HEX | '(' numeric ')' | functionAtom
    /// </summary>
    public abstract class AntlrExpressionParser : Parser
    {
        /// <summary>
        /// Each constant must equal the index of its name in the common table in Names, from
        /// LOGICAL_OR at 4 to PARAM_STRING_MODIFIER at 32.
        /// </summary>
        public const int LOGICAL_OR = 4;
        public const int LOGICAL_AND = 5;
        public const int BITWISE_OR = 6;
        public const int BITWISE_AND = 7;
        public const int XOR = 8;
        public const int EQ = 9;
        public const int NEQ = 10;
        public const int GT = 11;
        public const int LT = 12;
        public const int GTE = 13;
        public const int LTE = 14;
        public const int ASSIGN = 15;
        public const int ADD = 16;
        public const int SUBTRACT = 17;
        public const int MULTIPLY = 18;
        public const int DIVIDE = 19;
        public const int MODULUS = 20;
        public const int SHIFT_LEFT = 21;
        public const int SHIFT_RIGHT = 22;
        public const int LPAREN = 23;
        public const int RPAREN = 24;
        public const int SEMI = 25;
        public const int TRUE = 26;
        public const int FALSE = 27;
        public const int INT = 28;
        public const int HEX = 29;
        public const int STRING = 30;
        public const int PARAM_INT_MODIFIER = 31;
        public const int PARAM_STRING_MODIFIER = 32;

        /// <summary>
        /// The token table every grammar starts with; its literals follow from index 35.
        /// </summary>
        protected static string[] Names(params string[] literals)
        {
            // The table has 35 entries, indices 0 to 34, so the first literal lands at index 35.
            string[] common = { "<invalid>", "<EOR>", "<DOWN>", "<UP>", "LOGICAL_OR", "LOGICAL_AND", "BITWISE_OR",
                "BITWISE_AND", "XOR", "EQ", "NEQ", "GT", "LT", "GTE", "LTE", "ASSIGN", "ADD", "SUBTRACT", "MULTIPLY",
                "DIVIDE", "MODULUS", "SHIFT_LEFT", "SHIFT_RIGHT", "LPAREN", "RPAREN", "SEMI", "TRUE", "FALSE", "INT",
                "HEX", "STRING", "PARAM_INT_MODIFIER", "PARAM_STRING_MODIFIER", "COMMENT", "WS" };
            string[] all = new string[common.Length + literals.Length];
            common.CopyTo(all, 0);
            // Literals are stored quoted, so "if" becomes "'if'", which is the form Literal
            // searches for.
            for (int i = 0; i < literals.Length; i++) all[common.Length + i] = "'" + literals[i] + "'";
            return all;
        }

        protected AntlrExpressionParser(ITokenStream input)
            : base(input, new RecognizerSharedState())
        {
        }

        #region Token helpers
        /// <summary>
        /// The type of a literal such as "if" or "CURRENT" in this grammar's table.
        /// </summary>
        protected int Literal(string text)
        {
            // Array.IndexOf gives -1 for a literal missing from the table, so At is then false and
            // Expect throws a mismatch.
            return Array.IndexOf(TokenNames, "'" + text + "'");
        }

        protected bool At(string literal)
        {
            return input.LA(1) == Literal(literal);
        }

        protected IToken Expect(int type)
        {
            // The token is looked at before it is consumed, so a mismatch leaves the stream where
            // it was.
            IToken t = input.LT(1);
            if (t.Type != type)
            {
                throw new MismatchedTokenException(type, input);
            }
            input.Consume();
            return t;
        }

        protected IToken Expect(string literal)
        {
            return Expect(Literal(literal));
        }

        /// <summary>
        /// A name argument: STRING, or the text of any single token.
        /// </summary>
        protected string Name()
        {
            // Consumes one token of any type and returns its text, without checking the type.
            IToken t = input.LT(1);
            input.Consume();
            return t.Text;
        }
        #endregion

        #region Statements
        public int processed_value()
        {
            // The result is the value of the last top-level statement or if chain, or 0. At least
            // one item is parsed, even on empty input.
            int ret = 0;
            try
            {
                do
                {
                    ret = At("if") ? selective(true) : statement(true);
                } while (input.LA(1) != CharStreamConstants.EndOfFile);
            }
            catch (RecognitionException re)
            {
                // After a recognition error, the value of the last completed item is returned.
                ReportError(re);
                Recover(input, re);
            }
            return ret;
        }

        /// <summary>
        /// An if/else chain. Its value is that of the last statement of the branch taken.
        /// </summary>
        public int selective(bool ConditionTrue)
        {
            int ret = 0;
            Expect("if");
            Expect(LPAREN);
            bool e = expr();
            Expect(RPAREN);
            // The block is always parsed so that its tokens are consumed. Only the flag decides
            // whether its writes take effect. With outer true and e false, the block gets false.
            int v = block(ConditionTrue && e);
            if (e) ret = v;
            if (At("else"))
            {
                input.Consume();
                // An else-if gets ConditionTrue && !e, so once an earlier condition holds, every
                // later branch runs with false, whatever its own condition.
                v = At("if") ? selective(ConditionTrue && !e) : block(ConditionTrue && !e);
                // With no else and a false condition, the chain yields 0.
                if (!e) ret = v;
            }
            return ret;
        }

        private int block(bool ConditionTrue)
        {
            int ret = 0;
            // An empty "{}" throws, because one statement is parsed before "}" is checked.
            Expect("{");
            do
            {
                ret = At("if") ? selective(ConditionTrue) : statement(ConditionTrue);
            } while (!At("}"));
            Expect("}");
            return ret;
        }

        protected virtual int statement(bool ConditionTrue)
        {
            // The base rule ignores ConditionTrue and makes the semicolon optional. A grammar
            // overrides this method to add its writing statements.
            int ret = numeric();
            if (input.LA(1) == SEMI) input.Consume();
            return ret;
        }
        #endregion

        #region Conditions
        public bool expr()
        {
            // Both sides are always parsed, so there is no short-circuit. || and && share one
            // level and bind left to right: a || b && c is (a || b) && c.
            bool ret = subExpr();
            while (input.LA(1) == LOGICAL_OR || input.LA(1) == LOGICAL_AND)
            {
                bool or = input.LA(1) == LOGICAL_OR;
                input.Consume();
                bool right = subExpr();
                ret = or ? (ret || right) : (ret && right);
            }
            return ret;
        }

        public bool subExpr()
        {
            if (input.LA(1) == LPAREN)
            {
                // '(' may open a condition or the first numeric of a comparison: try the condition
                // and fall back when a comparison or arithmetic follows.
                int mark = input.Mark();
                try
                {
                    input.Consume();
                    // For "(3) > 2", expr() fails at ")" because 3 has no comparison. The
                    // exception is swallowed and the rewind lets int_comparison read "(3)" as a
                    // numeric.
                    bool inner = expr();
                    Expect(RPAREN);
                    // A following token outside 9 to 22, or ASSIGN, means the parentheses held a
                    // whole condition. Tokens from EQ to SHIFT_RIGHT mean they began a comparison
                    // or arithmetic.
                    if (input.LA(1) < EQ || input.LA(1) > SHIFT_RIGHT || input.LA(1) == ASSIGN)
                    {
                        // Release keeps the tokens consumed by the attempt. Rewind at the fallback
                        // returns to the "(".
                        input.Release(mark);
                        return inner;
                    }
                }
                catch (RecognitionException)
                {
                }
                input.Rewind(mark);
                return int_comparison();
            }
            if (input.LA(1) == TRUE) { input.Consume(); return true; }
            if (input.LA(1) == FALSE) { input.Consume(); return false; }
            bool value;
            // When boolAtom returns false, int_comparison starts at the current token, so an
            // override that consumes tokens before returning false would shift where the
            // comparison is read.
            if (boolAtom(out value))
            {
                return value;
            }
            return int_comparison();
        }

        /// <summary>
        /// A grammar's own boolean function; false when none starts here.
        /// </summary>
        protected virtual bool boolAtom(out bool value)
        {
            // Without an override, no grammar-specific boolean functions exist.
            value = false;
            return false;
        }

        public bool int_comparison()
        {
            int left = numeric();
            int op = input.LA(1);
            // Only EQ to LTE (9 to 14) are comparisons. Anything else throws, which subExpr's
            // fallback catches only while it is trying a parenthesised condition.
            if (op < EQ || op > LTE)
            {
                throw new NoViableAltException("", 0, 0, input);
            }
            input.Consume();
            int right = numeric();
            switch (op)
            {
                case EQ: return left == right;
                case NEQ: return left != right;
                case GT: return left > right;
                case LT: return left < right;
                case GTE: return left >= right;
                // Reached only for LTE, since the operator range was checked above.
                default: return left <= right;
            }
        }
        #endregion

        #region Numbers
        /// <summary>
        /// From lowest to highest precedence: |, ^, &amp;, shift, + and -, then * / %. For example,
        /// 6 | 1 &amp; 3 gives 6 | 1 = 7, and 1 + 2 &lt;&lt; 3 gives 3 &lt;&lt; 3 = 24.
        /// </summary>
        public int numeric()
        {
            int ret = numeric_xor();
            while (input.LA(1) == BITWISE_OR) { input.Consume(); ret |= numeric_xor(); }
            return ret;
        }

        private int numeric_xor()
        {
            int ret = numeric_and();
            while (input.LA(1) == XOR) { input.Consume(); ret ^= numeric_and(); }
            return ret;
        }

        private int numeric_and()
        {
            int ret = numeric_shift();
            while (input.LA(1) == BITWISE_AND) { input.Consume(); ret &= numeric_shift(); }
            return ret;
        }

        private int numeric_shift()
        {
            int ret = numeric_add_sub();
            // Only one shift is taken here. In "1 << 2 << 3", the second "<<" is left unconsumed
            // for the caller.
            if (input.LA(1) == SHIFT_LEFT) { input.Consume(); ret <<= numeric_add_sub(); }
            else if (input.LA(1) == SHIFT_RIGHT) { input.Consume(); ret >>= numeric_add_sub(); }
            return ret;
        }

        private int numeric_add_sub()
        {
            int ret = numeric_mult_div();
            while (input.LA(1) == ADD || input.LA(1) == SUBTRACT)
            {
                bool add = input.LA(1) == ADD;
                input.Consume();
                int right = numeric_mult_div();
                ret = add ? ret + right : ret - right;
            }
            return ret;
        }

        private int numeric_mult_div()
        {
            int ret = numericAtom();
            while (input.LA(1) == MULTIPLY || input.LA(1) == DIVIDE || input.LA(1) == MODULUS)
            {
                int op = input.LA(1);
                input.Consume();
                int right = numericAtom();
                // Integer division truncates toward zero, so 7 / 2 = 3 and -7 % 3 = -1. A zero
                // divisor throws DivideByZeroException, which is not a RecognitionException, so
                // processed_value does not catch it.
                ret = op == MULTIPLY ? ret * right : op == DIVIDE ? ret / right : ret % right;
            }
            return ret;
        }

        protected int numericAtom()
        {
            switch (input.LA(1))
            {
                case INT:
                    // int.Parse throws on digits beyond the int range, and that exception also
                    // passes the recognition handlers.
                    return int.Parse(Expect(INT).Text);
                case HEX:
                    return DriveSupport.ParseHexValue(Expect(HEX).Text);
                case LPAREN:
                    input.Consume();
                    int ret = numeric();
                    Expect(RPAREN);
                    return ret;
                default:
                    // Any token that none of the cases above accept is handed to the grammar's own
                    // function rule.
                    return functionAtom();
            }
        }

        /// <summary>
        /// A grammar's own numeric function, e.g. CURRENT(0) or DRIVE_CODE.
        /// </summary>
        protected abstract int functionAtom();

        /// <summary>
        /// An argument in parentheses: '(' numeric ')'.
        /// </summary>
        protected int Argument()
        {
            // Grammars use this for function calls of the form NAME(n), where the argument may be
            // a full numeric expression.
            Expect(LPAREN);
            int ret = numeric();
            Expect(RPAREN);
            return ret;
        }
        #endregion
    }
}
