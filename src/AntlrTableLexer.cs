/*
 * A hand-written Antlr lexer base whose token types are looked up in each grammar's parser token
 * table rather than produced by generated rules. The constructor maps table literals and the
 * shared operators to type numbers. Each mTokens call matches one token by trying, in order,
 * quoted text, whitespace, comments, range lists, numbers, words and then the longest operator or
 * punctuation. The only state kept between calls is inQuotes, which every double-quote token flips
 * and which makes the text up to the next quote a single STRING. The subclasses at the end only
 * bind a table to the base.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime;

namespace DriveSupport
{
    /// <summary>
    /// Lexer for the definition-file scripts. The token table of each grammar is its parser's
    /// tokenNames: quoted entries ('if', '{', ').' ...) are literals, the named ones (INT, HEX,
    /// STRING, TRUE, FALSE, the modifiers, PARAM_RANGE, COMMENT, WS) are matched by rule. Types 4
    /// to 25 are the operators every grammar shares. WS and COMMENT go to the hidden channel.
    /// </summary>
    public abstract class AntlrTableLexer : Lexer
    {
        /// <summary>
        /// Type numbers come from position: entry i has type i + 4, so "||" is 4 and ";" is 25.
        /// Reordering this array changes the type of every operator after the change.
        /// </summary>
        private static readonly string[] OPERATORS = { "||", "&&", "|", "&", "^", "==", "!=", ">", "<", ">=", "<=", "=",
            "+", "-", "*", "/", "%", "<<", ">>", "(", ")", ";" };

        /// <summary>
        /// The words the PARAM_VALUE / SET_PARAM_VALUE modifiers are made of (Parameter.ParamValue).
        /// </summary>
        private static readonly string[] INT_MODIFIERS = { Parameter.MODIFIER_VALUE, Parameter.MODIFIER_DEFAULT };
        private static readonly string[] STRING_MODIFIERS = { Parameter.MODIFIER_DISPLAY };

        /// <summary>
        /// symbols maps punctuation and operator text to its type; keywords holds the table
        /// literals that start with a letter.
        /// </summary>
        private readonly Dictionary<string, int> symbols = new Dictionary<string, int>();
        private readonly Dictionary<string, int> keywords = new Dictionary<string, int>();
        private readonly string[] tokenNames;
        /// <summary>
        /// The type of the '"' literal, or 0 when the table has none; each matched symbol's type is
        /// compared with it to switch inQuotes.
        /// </summary>
        private readonly int quote;
        private bool inQuotes;

        protected AntlrTableLexer(ICharStream input, string[] tokenNames)
            : base(input, new RecognizerSharedState())
        {
            this.tokenNames = tokenNames;
            for (int i = 0; i < OPERATORS.Length; i++)
            {
                // Operators go in first, so a table literal with the same text, added below,
                // replaces the fixed type with its table index.
                symbols[OPERATORS[i]] = i + 4;
            }
            for (int i = 0; i < tokenNames.Length; i++)
            {
                string name = tokenNames[i];
                // Only quoted entries at least three characters long are literals. "'{'" yields
                // the text "{", while names such as INT or WS are skipped here.
                if (name.Length < 3 || name[0] != '\'') continue;
                string text = name.Substring(1, name.Length - 2);
                // A literal that starts with a letter, such as 'if', becomes a keyword matched
                // whole by the word branch; others, such as ').', join the symbols.
                if (char.IsLetter(text[0])) keywords[text] = i;
                else symbols[text] = i;
            }
            quote = Type("'\"'");
        }

        /// <summary>
        /// The token type of a name in the table, or 0 when the grammar has no such token.
        /// </summary>
        private int Type(string name)
        {
            int i = Array.IndexOf(tokenNames, name);
            return i < 0 ? 0 : i;
        }

        private static bool IsWordChar(int c)
        {
            // Only ASCII letters, digits and underscore count, so a non-ASCII letter ends a word
            // and is left to the symbol search.
            return c == '_' || (c < 128 && char.IsLetterOrDigit((char)c));
        }

        private static bool IsHexDigit(int c)
        {
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }

        private void Take(int count)
        {
            for (int i = 0; i < count; i++) input.Consume();
        }

        public override void mTokens()
        {
            int c = input.LA(1);

            // text between quotes is one STRING
            if (inQuotes && c != '"')
            {
                int n = 0;
                while (input.LA(n + 1) != '"' && input.LA(n + 1) != CharStreamConstants.EndOfFile) n++;
                Take(n);
                state.type = Type("STRING");
                return;
            }
            if (c == ' ' || c == '\t' || c == '\r' || c == '\n')
            {
                while (input.LA(1) == ' ' || input.LA(1) == '\t' || input.LA(1) == '\r' || input.LA(1) == '\n') input.Consume();
                state.type = Type("WS");
                state.channel = TokenChannels.Hidden;
                return;
            }
            if (c == '/' && (input.LA(2) == '/' || input.LA(2) == '*'))
            {
                bool line = input.LA(2) == '/';
                Take(2);
                while (input.LA(1) != CharStreamConstants.EndOfFile)
                {
                    if (line && input.LA(1) == '\n') break;
                    if (!line && input.LA(1) == '*' && input.LA(2) == '/') { Take(2); break; }
                    input.Consume();
                }
                state.type = Type("COMMENT");
                state.channel = TokenChannels.Hidden;
                return;
            }
            // Ranges are tried before plain numbers so that "0 .. 500" is not split into INT
            // tokens; grammars without PARAM_RANGE skip this step.
            if (Type("PARAM_RANGE") != 0 && MatchRange())
            {
                return;
            }
            if (c >= '0' && c <= '9')
            {
                MatchNumber();
                return;
            }
            if (IsWordChar(c))
            {
                int n = 0;
                while (IsWordChar(input.LA(n + 1))) n++;
                string word = input.Substring(input.Index, n);
                Take(n);
                int type;
                // Table keywords win first. Then come true and false in any letter case, then the
                // modifier words, and finally any other word becomes a STRING.
                if (keywords.TryGetValue(word, out type)) state.type = type;
                else if (word.Equals("true", StringComparison.OrdinalIgnoreCase) && Type("TRUE") != 0) state.type = Type("TRUE");
                else if (word.Equals("false", StringComparison.OrdinalIgnoreCase) && Type("FALSE") != 0) state.type = Type("FALSE");
                else if (Array.IndexOf(INT_MODIFIERS, word) >= 0 && Type("PARAM_INT_MODIFIER") != 0) state.type = Type("PARAM_INT_MODIFIER");
                else if (Array.IndexOf(STRING_MODIFIERS, word) >= 0 && Type("PARAM_STRING_MODIFIER") != 0) state.type = Type("PARAM_STRING_MODIFIER");
                else state.type = Type("STRING");
                return;
            }
            // the longest operator or punctuation that stands here
            string best = null;
            foreach (string s in symbols.Keys)
            {
                // Keeps the longest symbol that fits before the end of input and matches here, so
                // ">=" beats ">"; on equal length the one found first stays.
                if ((best == null || s.Length > best.Length) && input.Index + s.Length <= input.Count
                    && input.Substring(input.Index, s.Length) == s)
                {
                    best = s;
                }
            }
            if (best == null)
            {
                // Text that can start no token ends lexing with NoViableAltException.
                throw new NoViableAltException("", 0, 0, input);
            }
            Take(best.Length);
            state.type = symbols[best];
            if (state.type == quote) inQuotes = !inQuotes;
        }

        /// <summary>
        /// INT is decimal digits; HEX is 0x followed by hex digits, or hex digits ending in h.
        /// </summary>
        private void MatchNumber()
        {
            // "0x1F" is HEX. "0x" not followed by a hex digit is not, and its "0" then lexes as
            // INT.
            if (input.LA(1) == '0' && (input.LA(2) == 'x' || input.LA(2) == 'X') && IsHexDigit(input.LA(3)))
            {
                int n = 2;
                while (IsHexDigit(input.LA(n + 1))) n++;
                Take(n);
                state.type = Type("HEX");
                return;
            }
            int hex = 0;
            while (IsHexDigit(input.LA(hex + 1))) hex++;
            // Hex digits ending in h, with no word character after the h, are HEX. So "1Fh" is
            // HEX, but for "12h5" the decimal branch takes only "12".
            if (input.LA(hex + 1) == 'h' && !IsWordChar(input.LA(hex + 2)))
            {
                Take(hex + 1);
                state.type = Type("HEX");
                return;
            }
            // Otherwise only the leading decimal digits are taken, so "12ab" gives INT 12 and
            // leaves "ab" for the next token.
            int digits = 0;
            while (input.LA(digits + 1) >= '0' && input.LA(digits + 1) <= '9') digits++;
            Take(digits);
            state.type = Type("INT");
        }

        /// <summary>
        /// A range list such as "0 .. 500, 999" (a number, then ".."), taken whole up to the
        /// ';' or '}' that ends it.
        /// </summary>
        private bool MatchRange()
        {
            // This only looks ahead until ".." is confirmed, so returning false leaves the input
            // untouched for the number and symbol branches.
            int n = 0;
            if (input.LA(1) == '-') n++;
            if (!(input.LA(n + 1) >= '0' && input.LA(n + 1) <= '9')) return false;
            while (input.LA(n + 1) >= '0' && input.LA(n + 1) <= '9') n++;
            while (input.LA(n + 1) == ' ') n++;
            if (input.LA(n + 1) != '.' || input.LA(n + 2) != '.') return false;
            int end = n;
            while (input.LA(end + 1) != ';' && input.LA(end + 1) != '}' && input.LA(end + 1) != CharStreamConstants.EndOfFile) end++;
            string text = input.Substring(input.Index, end);
            Take(end);
            state.text = text.TrimEnd();
            state.type = Type("PARAM_RANGE");
            return true;
        }
    }

    /// <summary>
    /// Each subclass binds one parser's token table; all the matching rules live in the base.
    /// </summary>
    public class ParameterAntlrLexer : AntlrTableLexer
    {
        public ParameterAntlrLexer(ICharStream input) : base(input, ParameterAntlrParser.tokenNames) { }
    }

    public class ParameterRangeAntlrLexer : AntlrTableLexer
    {
        public ParameterRangeAntlrLexer(ICharStream input) : base(input, ParameterRangeAntlrParser.tokenNames) { }
    }

    public class ServiceParamItemAntlrLexer : AntlrTableLexer
    {
        public ServiceParamItemAntlrLexer(ICharStream input) : base(input, ServiceParamItemAntlrParser.tokenNames) { }
    }

    public class ServiceParameterDisplayAntlrLexer : AntlrTableLexer
    {
        public ServiceParameterDisplayAntlrLexer(ICharStream input) : base(input, ServiceParameterDisplayAntlrParser.tokenNames) { }
    }

    public class ParameterDisplayAntlrLexer : AntlrTableLexer
    {
        public ParameterDisplayAntlrLexer(ICharStream input) : base(input, ParameterDisplayAntlrParser.tokenNames) { }
    }

    public class MonitorAntlrLexer : AntlrTableLexer
    {
        public MonitorAntlrLexer(ICharStream input) : base(input, MonitorAntlrParser.tokenNames) { }
    }

    public class ScopeChannelItemAntlrLexer : AntlrTableLexer
    {
        public ScopeChannelItemAntlrLexer(ICharStream input) : base(input, ScopeChannelItemAntlrParser.tokenNames) { }
    }

    public class PlcAntlrLexer : AntlrTableLexer
    {
        public PlcAntlrLexer(ICharStream input) : base(input, PlcAntlrParser.tokenNames) { }
    }
}
