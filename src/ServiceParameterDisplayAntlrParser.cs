/*
 * Reads integer display expressions from an ANTLR token stream and computes their value while
 * parsing, building a flat syntax tree alongside. Entry is output, which descends through numeric,
 * numeric_or, numeric_xor, numeric_and, numeric_shift, numeric_add_sub and numeric_mult_div down
 * to numericAtom, so each level binds tighter than the one above it. Each level folds its operands
 * into a running int as it matches them. Atoms are literals, parenthesised or ABS sub-expressions,
 * or values fetched from the IServiceParamFormatEvaluator passed to SetEvaluator, which must be
 * set before any CURRENT, ABS, DRIVE_CODE or IS_KW token is parsed. All rules share the input
 * stream, the recognizer state and the tree adaptor.
 */
namespace DriveSupport	// ANTLR Generated Namespace
{
	// $ANTLR 3.1.2 ServiceParameterDisplayAntlr.g 2010-12-01 15:39:45
	using System;
	using Antlr.Runtime;
	using IList 		= System.Collections.IList;
	using ArrayList 	= System.Collections.ArrayList;
	using Antlr.Runtime.Tree;
	using CommonTreeAdaptor = Antlr.Runtime.Tree.CommonTreeAdaptor;
	using TreeAdaptor		= Antlr.Runtime.Tree.ITreeAdaptor;

/// <summary>
/// Derives from the ANTLR runtime Parser, which supplies input, state, Match, PushFollow,
/// ReportError and Recover; every rule method below uses these, so a rule must be called on a
/// parser whose input stream is positioned at the start of an expression.
/// </summary>
public class ServiceParameterDisplayAntlrParser : Parser 
{
    /// <summary>
    /// Token type codes; each equals the index of its display name in tokenNames, e.g. LOGICAL_OR
    /// is 4 and tokenNames[4] is "LOGICAL_OR". The rules compare input.LA(1) against these numbers,
    /// so the token stream must use exactly the same codes.
    /// </summary>
    public const int ADD = 16;
    public const int BITWISE_OR = 6;
    public const int LT = 12;
    public const int SEMI = 25;
    public const int ASSIGN = 15;
    public const int SUBTRACT = 17;
    public const int INT = 26;
    public const int COMMENT = 31;
    public const int DIVIDE = 19;
    /// <summary>
    /// The four keyword tokens have no symbolic name here; tokenNames gives 33 as 'CURRENT', 34 as
    /// 'ABS', 35 as 'DRIVE_CODE' and 36 as 'IS_KW', and numericAtom, driveCode and isKw match them
    /// by these raw numbers.
    /// </summary>
    public const int T__33 = 33;
    public const int T__34 = 34;
    public const int T__35 = 35;
    public const int T__36 = 36;
    public const int WS = 32;
    /// <summary>
    /// EOF is -1, below the first index of tokenNames, so the table has no entry for it.
    /// </summary>
    public const int EOF = -1;
    public const int MODULUS = 20;
    public const int LOGICAL_AND = 5;
    public const int LPAREN = 23;
    public const int TRUE = 29;
    public const int BITWISE_AND = 7;
    public const int SHIFT_LEFT = 21;
    public const int LOGICAL_OR = 4;
    public const int RPAREN = 24;
    public const int EQ = 9;
    public const int GT = 11;
    public const int SHIFT_RIGHT = 22;
    public const int GTE = 13;
    public const int STRING = 28;
    public const int XOR = 8;
    public const int MULTIPLY = 18;
    public const int HEX = 27;
    public const int FALSE = 30;
    public const int NEQ = 10;
    public const int LTE = 14;

    /// <summary>
    /// Indices 0 to 3 are the runtime's reserved entries (invalid, end-of-rule, down, up), so real
    /// token types start at 4; the runtime reads this table through TokenNames when it words error
    /// messages.
    /// </summary>
    public static readonly string[] tokenNames = new string[] {
		"<invalid>", "<EOR>", "<DOWN>", "<UP>", "LOGICAL_OR", "LOGICAL_AND", "BITWISE_OR", "BITWISE_AND", "XOR", "EQ", "NEQ", "GT", "LT", "GTE", "LTE", "ASSIGN", "ADD", "SUBTRACT", "MULTIPLY", "DIVIDE", "MODULUS", "SHIFT_LEFT", "SHIFT_RIGHT", "LPAREN", "RPAREN", "SEMI", "INT", "HEX", "STRING", "TRUE", "FALSE", "COMMENT", "WS", "'CURRENT'", "'ABS'", "'DRIVE_CODE'", "'IS_KW'"
    };
     

        /// <summary>
        /// Gives the parser a fresh RecognizerSharedState, so no follow stack, error flags or
        /// backtracking data carry over from another recognizer.
        /// </summary>
        public ServiceParameterDisplayAntlrParser(ITokenStream input)
    		: this(input, new RecognizerSharedState()) {
        }
        

    /// <summary>
    /// Creates and links every tree node built by the rules; with CommonTreeAdaptor each matched
    /// token becomes one CommonTree node.
    /// </summary>
    protected TreeAdaptor adaptor = new CommonTreeAdaptor();

    /// <summary>
    /// Every rule reads this field at each Nil, Create and AddChild call, so a replacement must be
    /// set before a rule is called; switching it during a parse would put nodes from two adaptors
    /// in one tree.
    /// </summary>
    public TreeAdaptor TreeAdaptor
    {
        get { return this.adaptor; }
        set {
    	this.adaptor = value;
    	}
    }

    
    /// <summary>
    /// The shared state holds the follow stack, so PushFollow and the state._fsp
    /// decrement after each sub-rule call must stay paired. An unbalanced pair corrupts the follow
    /// sets used for error recovery.
    /// </summary>
    public ServiceParameterDisplayAntlrParser(ITokenStream input, RecognizerSharedState state)
    	: base(input, state) {
    	    // The method has an empty body, so this call has no effect; every decision in this
    	    // parser is taken from one token of lookahead with plain if or switch tests.
    	    InitializeCyclicDFAs();

        
    }
    

    /// <summary>
    /// Hands tokenNames to the base recognizer, which uses it to name expected and found tokens
    /// when reporting a mismatch.
    /// </summary>
    public override string[] TokenNames {
		get { return ServiceParameterDisplayAntlrParser.tokenNames; }
    }

    /// <summary>
    /// Returns a fixed path string that the runtime may show as the grammar source; no rule in this
    /// class reads it.
    /// </summary>
    public override string GrammarFileName {
		get { return "D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParameterDisplayAntlr.g"; }
    }


    /// <summary>
    /// Supplies every value that does not come from the expression text; it stays null until
    /// SetEvaluator is called, and CURRENT, ABS, DRIVE_CODE and IS_KW dereference it with no check,
    /// so parsing one of them first raises NullReferenceException, which no catch here handles.
    /// </summary>
    private IServiceParamFormatEvaluator evaluator;

    /// <summary>
    /// Stores the reference as given; a later call replaces it for all following rule calls, and
    /// passing null restores the unset state described above.
    /// </summary>
    public void SetEvaluator(IServiceParamFormatEvaluator e)
    {
      evaluator = e;
    }

    /// <summary>
    /// The body is empty, so every trace call is a no-op, but its string argument is still built
    /// first, e.g. each OR in numeric_or concatenates three values before this call discards them.
    /// </summary>
    private void DebugInfo(string s)
    {
    }

    /// <summary>
    /// Result of output: o carries the final value boxed as an int, Tree the nodes for the whole
    /// expression, and the inherited Start and Stop the first and last tokens the rule covered.
    /// </summary>
    public class output_return : ParserRuleReturnScope<IToken>
    {
        public object o;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "output"
    // ServiceParameterDisplayAntlr.g:49:1: output returns [object o] : numeric ;
    public ServiceParameterDisplayAntlrParser.output_return output() // throws RecognitionException [1]
    {   
        // retval is created before the try so it can still be returned, with whatever value was
        // set so far, after a recognition error has been caught.
        ServiceParameterDisplayAntlrParser.output_return retval = new ServiceParameterDisplayAntlrParser.output_return();
        // Start is taken from LT(1) before anything is consumed, so it is the first token of the
        // expression; SetTokenBoundaries later pairs it with Stop.
        retval.Start = input.LT(1);

        object root_0 = null;

        ServiceParameterDisplayAntlrParser.numeric_return numeric1 = default(ServiceParameterDisplayAntlrParser.numeric_return);



        try 
    	{
            // ServiceParameterDisplayAntlr.g:50:5: ( numeric )
            // ServiceParameterDisplayAntlr.g:50:7: numeric
            {
            	// Nil gives an empty list root that collects children; RulePostProcessing later
            	// collapses it when it holds a single child.
            	root_0 = (object)adaptor.Nil();

            	PushFollow(FOLLOW_numeric_in_output309);
            	// output does not check for EOF after numeric returns, so trailing tokens that no
            	// rule accepts are left in the stream without an error, e.g. the tokens 1 2 give 1
            	// and leave 2 unread.
            	numeric1 = numeric();
            	state._fsp--;

            	// If numeric failed, its Tree is an error node, and it is added here just like a
            	// normal subtree.
            	adaptor.AddChild(root_0, numeric1.Tree);
            	// The int is boxed into o, so callers must unbox it as int; e.g. the input 2 + 3
            	// leaves o holding 5.
            	retval.o = (numeric1 != null) ? numeric1.value : default(int);
            	 DebugInfo("numeric " + ((numeric1 != null) ? numeric1.value : default(int))); 

            }

            // LT(-1) is the last token consumed, so Stop marks the end of the text this rule
            // covered.
            retval.Stop = input.LT(-1);

            // With a nil root holding one child, RulePostProcessing returns that child, so
            // output's tree is numeric's tree itself rather than a wrapper.
            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		// Records the Start and Stop token positions on the resulting node so the text it
    		// spans can be recovered later.
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            // ReportError reports the mismatch, Recover consumes tokens until one in the current
            // follow set appears, and the exception is not rethrown, so the caller gets an
            // ordinary result whose value is whatever was computed before the failure.
            ReportError(re);
            Recover(input,re);
    	// After Recover, LT(-1) is the last token skipped, so the error node spans from the rule's
    	// first token through the discarded ones.
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "output"

    public class numeric_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Running int result of numeric; stays 0 if the rule fails before numeric_or returns.
        /// </summary>
        public int value;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "numeric"
    // ServiceParameterDisplayAntlr.g:55:1: numeric returns [int value] : numeric_or ;
    public ServiceParameterDisplayAntlrParser.numeric_return numeric() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.numeric_return retval = new ServiceParameterDisplayAntlrParser.numeric_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        ServiceParameterDisplayAntlrParser.numeric_or_return numeric_or2 = default(ServiceParameterDisplayAntlrParser.numeric_or_return);



        try 
    	{
            // ServiceParameterDisplayAntlr.g:56:5: ( numeric_or )
            // ServiceParameterDisplayAntlr.g:56:7: numeric_or
            {
            	root_0 = (object)adaptor.Nil();

            	PushFollow(FOLLOW_numeric_or_in_numeric329);
            	// numeric adds no operator of its own; it is the shared entry used by output and
            	// by the ABS and bracketed atoms, so each of these restarts parsing at the
            	// lowest-precedence level, bitwise OR.
            	numeric_or2 = numeric_or();
            	state._fsp--;

            	adaptor.AddChild(root_0, numeric_or2.Tree);
            	retval.value = (numeric_or2 != null) ? numeric_or2.value : default(int);
            	 DebugInfo("numeric " + ((numeric_or2 != null) ? numeric_or2.value : default(int))); 

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "numeric"

    public class numeric_or_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Running OR of all operands matched so far by numeric_or.
        /// </summary>
        public int value;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "numeric_or"
    // ServiceParameterDisplayAntlr.g:61:1: numeric_or returns [int value] : numeric_xor ( BITWISE_OR numeric_xor )* ;
    public ServiceParameterDisplayAntlrParser.numeric_or_return numeric_or() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.numeric_or_return retval = new ServiceParameterDisplayAntlrParser.numeric_or_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken BITWISE_OR4 = null;
        ServiceParameterDisplayAntlrParser.numeric_xor_return numeric_xor3 = default(ServiceParameterDisplayAntlrParser.numeric_xor_return);

        ServiceParameterDisplayAntlrParser.numeric_xor_return numeric_xor5 = default(ServiceParameterDisplayAntlrParser.numeric_xor_return);

        object BITWISE_OR4_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:62:5: ( numeric_xor ( BITWISE_OR numeric_xor )* )
            // ServiceParameterDisplayAntlr.g:62:7: numeric_xor ( BITWISE_OR numeric_xor )*
            {
            	root_0 = (object)adaptor.Nil();

            	PushFollow(FOLLOW_numeric_xor_in_numeric_or351);
            	numeric_xor3 = numeric_xor();
            	state._fsp--;

            	adaptor.AddChild(root_0, numeric_xor3.Tree);
            	// The first operand seeds the running value and each further operand is ORed in,
            	// folding left, e.g. 1 | 2 | 4 gives 1, then 3, then 7.
            	retval.value = (numeric_xor3 != null) ? numeric_xor3.value : default(int);
            	// ServiceParameterDisplayAntlr.g:63:8: ( BITWISE_OR numeric_xor )*
            	do 
            	{
            	    // alt1 = 2 means leave the loop; only BITWISE_OR as the next token continues,
            	    // so any other token, including EOF or an operator no rule accepts, ends the
            	    // repetition without an error.
            	    int alt1 = 2;
            	    int LA1_0 = input.LA(1);

            	    if ( (LA1_0 == BITWISE_OR) )
            	    {
            	        alt1 = 1;
            	    }


            	    switch (alt1) 
            		{
            			case 1 :
            			    // ServiceParameterDisplayAntlr.g:63:10: BITWISE_OR numeric_xor
            			    {
            			    	BITWISE_OR4=(IToken)Match(input,BITWISE_OR,FOLLOW_BITWISE_OR_in_numeric_or359); 
            			    		BITWISE_OR4_tree = (object)adaptor.Create(BITWISE_OR4);
            			    		// Operator tokens are added as siblings of their operands
            			    		// under the same root, so the tree records the token sequence
            			    		// flat, not nested by operator.
            			    		adaptor.AddChild(root_0, BITWISE_OR4_tree);

            			    	PushFollow(FOLLOW_numeric_xor_in_numeric_or363);
            			    	numeric_xor5 = numeric_xor();
            			    	state._fsp--;

            			    	adaptor.AddChild(root_0, numeric_xor5.Tree);
            			    	// Precedence comes from the call chain: numeric_xor has already
            			    	// applied any XOR, AND, shift and arithmetic, so 6 | 1 & 3 ORs 6
            			    	// with 1 & 3 = 1, giving 7.
            			    	retval.value |= (numeric_xor5 != null) ? numeric_xor5.value : default(int);
            			    	 DebugInfo("num or " + retval.value+" ("+((numeric_xor3 != null) ? numeric_xor3.value : default(int))+" | "+((numeric_xor5 != null) ? numeric_xor5.value : default(int))+")"); 

            			    }
            			    break;

            			default:
            			    // This goto is the only normal exit from the do/while(true); the label
            			    // that follows holds just an empty statement.
            			    goto loop1;
            	    }
            	} while (true);

            	loop1:
            		;	// Stops C# compiler whinging that label 'loop1' has no statements

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "numeric_or"

    public class numeric_xor_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Running XOR of all operands matched so far by numeric_xor.
        /// </summary>
        public int value;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "numeric_xor"
    // ServiceParameterDisplayAntlr.g:67:1: numeric_xor returns [int value] : numeric_and ( XOR numeric_and )* ;
    public ServiceParameterDisplayAntlrParser.numeric_xor_return numeric_xor() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.numeric_xor_return retval = new ServiceParameterDisplayAntlrParser.numeric_xor_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken XOR7 = null;
        ServiceParameterDisplayAntlrParser.numeric_and_return numeric_and6 = default(ServiceParameterDisplayAntlrParser.numeric_and_return);

        ServiceParameterDisplayAntlrParser.numeric_and_return numeric_and8 = default(ServiceParameterDisplayAntlrParser.numeric_and_return);

        object XOR7_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:68:5: ( numeric_and ( XOR numeric_and )* )
            // ServiceParameterDisplayAntlr.g:68:7: numeric_and ( XOR numeric_and )*
            {
            	root_0 = (object)adaptor.Nil();

            	PushFollow(FOLLOW_numeric_and_in_numeric_xor392);
            	numeric_and6 = numeric_and();
            	state._fsp--;

            	adaptor.AddChild(root_0, numeric_and6.Tree);
            	// The first numeric_and result seeds the value and later ones are XORed in left to
            	// right, e.g. 6 ^ 3 ^ 1 gives 5 then 4.
            	retval.value = (numeric_and6 != null) ? numeric_and6.value : default(int);
            	// ServiceParameterDisplayAntlr.g:69:9: ( XOR numeric_and )*
            	do 
            	{
            	    // alt2 = 2 means leave the loop; only an XOR token continues it.
            	    int alt2 = 2;
            	    int LA2_0 = input.LA(1);

            	    if ( (LA2_0 == XOR) )
            	    {
            	        alt2 = 1;
            	    }


            	    switch (alt2) 
            		{
            			case 1 :
            			    // ServiceParameterDisplayAntlr.g:69:11: XOR numeric_and
            			    {
            			    	XOR7=(IToken)Match(input,XOR,FOLLOW_XOR_in_numeric_xor398); 
            			    		XOR7_tree = (object)adaptor.Create(XOR7);
            			    		adaptor.AddChild(root_0, XOR7_tree);

            			    	PushFollow(FOLLOW_numeric_and_in_numeric_xor402);
            			    	numeric_and8 = numeric_and();
            			    	state._fsp--;

            			    	adaptor.AddChild(root_0, numeric_and8.Tree);
            			    	// XOR binds tighter than OR and looser than AND: 5 ^ 3 & 1
            			    	// computes 3 & 1 = 1 first, then 5 ^ 1 = 4.
            			    	retval.value ^= (numeric_and8 != null) ? numeric_and8.value : default(int);
            			    	 DebugInfo("num xor " + retval.value+" ("+((numeric_and6 != null) ? numeric_and6.value : default(int))+" ^ "+((numeric_and8 != null) ? numeric_and8.value : default(int))+")"); 

            			    }
            			    break;

            			default:
            			    goto loop2;
            	    }
            	} while (true);

            	loop2:
            		;	// Stops C# compiler whinging that label 'loop2' has no statements

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "numeric_xor"

    public class numeric_and_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Running AND of all operands matched so far by numeric_and.
        /// </summary>
        public int value;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "numeric_and"
    // ServiceParameterDisplayAntlr.g:73:1: numeric_and returns [int value] : numeric_shift ( BITWISE_AND numeric_shift )* ;
    public ServiceParameterDisplayAntlrParser.numeric_and_return numeric_and() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.numeric_and_return retval = new ServiceParameterDisplayAntlrParser.numeric_and_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken BITWISE_AND10 = null;
        ServiceParameterDisplayAntlrParser.numeric_shift_return numeric_shift9 = default(ServiceParameterDisplayAntlrParser.numeric_shift_return);

        ServiceParameterDisplayAntlrParser.numeric_shift_return numeric_shift11 = default(ServiceParameterDisplayAntlrParser.numeric_shift_return);

        object BITWISE_AND10_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:74:5: ( numeric_shift ( BITWISE_AND numeric_shift )* )
            // ServiceParameterDisplayAntlr.g:74:7: numeric_shift ( BITWISE_AND numeric_shift )*
            {
            	root_0 = (object)adaptor.Nil();

            	PushFollow(FOLLOW_numeric_shift_in_numeric_and429);
            	numeric_shift9 = numeric_shift();
            	state._fsp--;

            	adaptor.AddChild(root_0, numeric_shift9.Tree);
            	// The first numeric_shift result seeds the value; with no BITWISE_AND following,
            	// this is also the rule's result.
            	retval.value = (numeric_shift9 != null) ? numeric_shift9.value : default(int);
            	 DebugInfo("num and " + retval.value); 
            	// ServiceParameterDisplayAntlr.g:76:8: ( BITWISE_AND numeric_shift )*
            	do 
            	{
            	    // alt3 = 2 means leave the loop; only BITWISE_AND continues it.
            	    int alt3 = 2;
            	    int LA3_0 = input.LA(1);

            	    if ( (LA3_0 == BITWISE_AND) )
            	    {
            	        alt3 = 1;
            	    }


            	    switch (alt3) 
            		{
            			case 1 :
            			    // ServiceParameterDisplayAntlr.g:76:9: BITWISE_AND numeric_shift
            			    {
            			    	BITWISE_AND10=(IToken)Match(input,BITWISE_AND,FOLLOW_BITWISE_AND_in_numeric_and436); 
            			    		BITWISE_AND10_tree = (object)adaptor.Create(BITWISE_AND10);
            			    		adaptor.AddChild(root_0, BITWISE_AND10_tree);

            			    	PushFollow(FOLLOW_numeric_shift_in_numeric_and440);
            			    	numeric_shift11 = numeric_shift();
            			    	state._fsp--;

            			    	adaptor.AddChild(root_0, numeric_shift11.Tree);
            			    	// Operands arrive with shifts and arithmetic already applied, e.g.
            			    	// 7 & 2 + 1 ANDs 7 with 3, giving 3.
            			    	retval.value &= (numeric_shift11 != null) ? numeric_shift11.value : default(int);
            			    	 DebugInfo("num and " + retval.value+" ("+((numeric_shift9 != null) ? numeric_shift9.value : default(int))+" & "+((numeric_shift11 != null) ? numeric_shift11.value : default(int))+")"); 

            			    }
            			    break;

            			default:
            			    goto loop3;
            	    }
            	} while (true);

            	loop3:
            		;	// Stops C# compiler whinging that label 'loop3' has no statements

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "numeric_and"

    public class numeric_shift_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Result of numeric_shift: the left operand, shifted at most once.
        /// </summary>
        public int value;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "numeric_shift"
    // ServiceParameterDisplayAntlr.g:80:1: numeric_shift returns [int value] : numeric_add_sub ( SHIFT_LEFT numeric_add_sub | SHIFT_RIGHT numeric_add_sub )? ;
    public ServiceParameterDisplayAntlrParser.numeric_shift_return numeric_shift() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.numeric_shift_return retval = new ServiceParameterDisplayAntlrParser.numeric_shift_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken SHIFT_LEFT12 = null;
        IToken SHIFT_RIGHT13 = null;
        ServiceParameterDisplayAntlrParser.numeric_add_sub_return numeric_add_sub14 = default(ServiceParameterDisplayAntlrParser.numeric_add_sub_return);

        ServiceParameterDisplayAntlrParser.numeric_add_sub_return numeric_add_sub15 = default(ServiceParameterDisplayAntlrParser.numeric_add_sub_return);

        ServiceParameterDisplayAntlrParser.numeric_add_sub_return numeric_add_sub16 = default(ServiceParameterDisplayAntlrParser.numeric_add_sub_return);

        object SHIFT_LEFT12_tree=null;
        object SHIFT_RIGHT13_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:81:5: ( numeric_add_sub ( SHIFT_LEFT numeric_add_sub | SHIFT_RIGHT numeric_add_sub )? )
            // ServiceParameterDisplayAntlr.g:81:7: numeric_add_sub ( SHIFT_LEFT numeric_add_sub | SHIFT_RIGHT numeric_add_sub )?
            {
            	root_0 = (object)adaptor.Nil();

            	PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift465);
            	numeric_add_sub14 = numeric_add_sub();
            	state._fsp--;

            	adaptor.AddChild(root_0, numeric_add_sub14.Tree);
            	// The left operand alone is the result unless a shift operator follows.
            	retval.value = (numeric_add_sub14 != null) ? numeric_add_sub14.value : default(int);
            	// ServiceParameterDisplayAntlr.g:82:7: ( SHIFT_LEFT numeric_add_sub | SHIFT_RIGHT numeric_add_sub )?
            	int alt4 = 3;
            	int LA4_0 = input.LA(1);

            	if ( (LA4_0 == SHIFT_LEFT) )
            	{
            	    alt4 = 1;
            	}
            	else if ( (LA4_0 == SHIFT_RIGHT) )
            	{
            	    alt4 = 2;
            	}
            	switch (alt4) 
            	{
            	    case 1 :
            	        // ServiceParameterDisplayAntlr.g:82:9: SHIFT_LEFT numeric_add_sub
            	        {
            	        	SHIFT_LEFT12=(IToken)Match(input,SHIFT_LEFT,FOLLOW_SHIFT_LEFT_in_numeric_shift471); 
            	        		SHIFT_LEFT12_tree = (object)adaptor.Create(SHIFT_LEFT12);
            	        		adaptor.AddChild(root_0, SHIFT_LEFT12_tree);

            	        	PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift475);
            	        	numeric_add_sub15 = numeric_add_sub();
            	        	state._fsp--;

            	        	adaptor.AddChild(root_0, numeric_add_sub15.Tree);
            	        	// C# masks an int shift count to its low five bits, so 1 << 33 yields
            	        	// 2; the right operand is a whole numeric_add_sub, so 1 << 2 + 1 is 1
            	        	// << 3 = 8.
            	        	retval.value <<= (numeric_add_sub15 != null) ? numeric_add_sub15.value : default(int);
            	        	 DebugInfo("num shift " + retval.value+" ("+((numeric_add_sub14 != null) ? numeric_add_sub14.value : default(int))+" << "+((numeric_add_sub15 != null) ? numeric_add_sub15.value : default(int))+")"); 

            	        }
            	        break;
            	    case 2 :
            	        // ServiceParameterDisplayAntlr.g:85:7: SHIFT_RIGHT numeric_add_sub
            	        {
            	        	SHIFT_RIGHT13=(IToken)Match(input,SHIFT_RIGHT,FOLLOW_SHIFT_RIGHT_in_numeric_shift487); 
            	        		SHIFT_RIGHT13_tree = (object)adaptor.Create(SHIFT_RIGHT13);
            	        		adaptor.AddChild(root_0, SHIFT_RIGHT13_tree);

            	        	PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift491);
            	        	numeric_add_sub16 = numeric_add_sub();
            	        	state._fsp--;

            	        	adaptor.AddChild(root_0, numeric_add_sub16.Tree);
            	        	// >> on int is arithmetic and keeps the sign, so (0 - 8) >> 1 gives
            	        	// -4; as with <<, 8 >> 1 + 1 shifts by 2 and gives 2.
            	        	retval.value >>= (numeric_add_sub16 != null) ? numeric_add_sub16.value : default(int);
            	        	 DebugInfo("num shift " + retval.value+" ("+((numeric_add_sub14 != null) ? numeric_add_sub14.value : default(int))+" >> "+((numeric_add_sub16 != null) ? numeric_add_sub16.value : default(int))+")"); 

            	        }
            	        break;

            	}


            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "numeric_shift"

    public class numeric_add_sub_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Running sum or difference of all operands matched so far by numeric_add_sub.
        /// </summary>
        public int value;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "numeric_add_sub"
    // ServiceParameterDisplayAntlr.g:90:1: numeric_add_sub returns [int value] : numeric_mult_div ( ADD numeric_mult_div | SUBTRACT numeric_mult_div )* ;
    public ServiceParameterDisplayAntlrParser.numeric_add_sub_return numeric_add_sub() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.numeric_add_sub_return retval = new ServiceParameterDisplayAntlrParser.numeric_add_sub_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken ADD18 = null;
        IToken SUBTRACT20 = null;
        ServiceParameterDisplayAntlrParser.numeric_mult_div_return numeric_mult_div17 = default(ServiceParameterDisplayAntlrParser.numeric_mult_div_return);

        ServiceParameterDisplayAntlrParser.numeric_mult_div_return numeric_mult_div19 = default(ServiceParameterDisplayAntlrParser.numeric_mult_div_return);

        ServiceParameterDisplayAntlrParser.numeric_mult_div_return numeric_mult_div21 = default(ServiceParameterDisplayAntlrParser.numeric_mult_div_return);

        object ADD18_tree=null;
        object SUBTRACT20_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:91:5: ( numeric_mult_div ( ADD numeric_mult_div | SUBTRACT numeric_mult_div )* )
            // ServiceParameterDisplayAntlr.g:91:7: numeric_mult_div ( ADD numeric_mult_div | SUBTRACT numeric_mult_div )*
            {
            	root_0 = (object)adaptor.Nil();

            	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub521);
            	numeric_mult_div17 = numeric_mult_div();
            	state._fsp--;

            	adaptor.AddChild(root_0, numeric_mult_div17.Tree);
            	// The first product or quotient seeds the value before any ADD or SUBTRACT is
            	// looked for.
            	retval.value = (numeric_mult_div17 != null) ? numeric_mult_div17.value : default(int);
            	// ServiceParameterDisplayAntlr.g:93:8: ( ADD numeric_mult_div | SUBTRACT numeric_mult_div )*
            	do 
            	{
            	    // alt5 = 3 means leave the loop; ADD selects 1 and SUBTRACT selects 2, and any
            	    // other token ends the repetition.
            	    int alt5 = 3;
            	    int LA5_0 = input.LA(1);

            	    if ( (LA5_0 == ADD) )
            	    {
            	        alt5 = 1;
            	    }
            	    else if ( (LA5_0 == SUBTRACT) )
            	    {
            	        alt5 = 2;
            	    }


            	    switch (alt5) 
            		{
            			case 1 :
            			    // ServiceParameterDisplayAntlr.g:94:11: ADD numeric_mult_div
            			    {
            			    	ADD18=(IToken)Match(input,ADD,FOLLOW_ADD_in_numeric_add_sub527); 
            			    		ADD18_tree = (object)adaptor.Create(ADD18);
            			    		adaptor.AddChild(root_0, ADD18_tree);

            			    	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub531);
            			    	numeric_mult_div19 = numeric_mult_div();
            			    	state._fsp--;

            			    	adaptor.AddChild(root_0, numeric_mult_div19.Tree);
            			    	// Operators apply left to right as they are met, so 2 + 3 * 4 adds
            			    	// the already-computed 12 to 2, giving 14.
            			    	retval.value += (numeric_mult_div19 != null) ? numeric_mult_div19.value : default(int);
            			    	 DebugInfo("num add " + retval.value+" ("+((numeric_mult_div17 != null) ? numeric_mult_div17.value : default(int))+" + "+((numeric_mult_div19 != null) ? numeric_mult_div19.value : default(int))+")"); 

            			    }
            			    break;
            			case 2 :
            			    // ServiceParameterDisplayAntlr.g:97:11: SUBTRACT numeric_mult_div
            			    {
            			    	SUBTRACT20=(IToken)Match(input,SUBTRACT,FOLLOW_SUBTRACT_in_numeric_add_sub540); 
            			    		SUBTRACT20_tree = (object)adaptor.Create(SUBTRACT20);
            			    		adaptor.AddChild(root_0, SUBTRACT20_tree);

            			    	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub544);
            			    	numeric_mult_div21 = numeric_mult_div();
            			    	state._fsp--;

            			    	adaptor.AddChild(root_0, numeric_mult_div21.Tree);
            			    	// Left fold keeps subtraction left-associative: 7 - 2 - 1 gives 5,
            			    	// then 4, not 7 - 1 = 6.
            			    	retval.value -= (numeric_mult_div21 != null) ? numeric_mult_div21.value : default(int);
            			    	 DebugInfo("num sub " + retval.value+" ("+((numeric_mult_div17 != null) ? numeric_mult_div17.value : default(int))+" - "+((numeric_mult_div21 != null) ? numeric_mult_div21.value : default(int))+")"); 

            			    }
            			    break;

            			default:
            			    goto loop5;
            	    }
            	} while (true);

            	loop5:
            		;	// Stops C# compiler whinging that label 'loop5' has no statements

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "numeric_add_sub"

    public class numeric_mult_div_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Running product, quotient or remainder of all atoms matched so far by numeric_mult_div.
        /// </summary>
        public int value;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "numeric_mult_div"
    // ServiceParameterDisplayAntlr.g:101:1: numeric_mult_div returns [int value] : numericAtom ( MULTIPLY numericAtom | DIVIDE numericAtom | MODULUS numericAtom )* ;
    public ServiceParameterDisplayAntlrParser.numeric_mult_div_return numeric_mult_div() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.numeric_mult_div_return retval = new ServiceParameterDisplayAntlrParser.numeric_mult_div_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken MULTIPLY23 = null;
        IToken DIVIDE25 = null;
        IToken MODULUS27 = null;
        ServiceParameterDisplayAntlrParser.numericAtom_return numericAtom22 = default(ServiceParameterDisplayAntlrParser.numericAtom_return);

        ServiceParameterDisplayAntlrParser.numericAtom_return numericAtom24 = default(ServiceParameterDisplayAntlrParser.numericAtom_return);

        ServiceParameterDisplayAntlrParser.numericAtom_return numericAtom26 = default(ServiceParameterDisplayAntlrParser.numericAtom_return);

        ServiceParameterDisplayAntlrParser.numericAtom_return numericAtom28 = default(ServiceParameterDisplayAntlrParser.numericAtom_return);

        object MULTIPLY23_tree=null;
        object DIVIDE25_tree=null;
        object MODULUS27_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:102:5: ( numericAtom ( MULTIPLY numericAtom | DIVIDE numericAtom | MODULUS numericAtom )* )
            // ServiceParameterDisplayAntlr.g:102:7: numericAtom ( MULTIPLY numericAtom | DIVIDE numericAtom | MODULUS numericAtom )*
            {
            	root_0 = (object)adaptor.Nil();

            	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div574);
            	numericAtom22 = numericAtom();
            	state._fsp--;

            	adaptor.AddChild(root_0, numericAtom22.Tree);
            	// The first atom seeds the value; multiplication, division and remainder then
            	// apply in the order they appear.
            	retval.value = ((numericAtom22 != null) ? numericAtom22.value : default(int));
            	// ServiceParameterDisplayAntlr.g:104:8: ( MULTIPLY numericAtom | DIVIDE numericAtom | MODULUS numericAtom )*
            	do 
            	{
            	    // alt6 = 4 means leave the loop; the switch changes it only for MULTIPLY,
            	    // DIVIDE or MODULUS.
            	    int alt6 = 4;
            	    switch ( input.LA(1) ) 
            	    {
            	    case MULTIPLY:
            	    	{
            	        alt6 = 1;
            	        }
            	        break;
            	    case DIVIDE:
            	    	{
            	        alt6 = 2;
            	        }
            	        break;
            	    case MODULUS:
            	    	{
            	        alt6 = 3;
            	        }
            	        break;

            	    }

            	    switch (alt6) 
            		{
            			case 1 :
            			    // ServiceParameterDisplayAntlr.g:105:11: MULTIPLY numericAtom
            			    {
            			    	MULTIPLY23=(IToken)Match(input,MULTIPLY,FOLLOW_MULTIPLY_in_numeric_mult_div580); 
            			    		MULTIPLY23_tree = (object)adaptor.Create(MULTIPLY23);
            			    		adaptor.AddChild(root_0, MULTIPLY23_tree);

            			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div584);
            			    	numericAtom24 = numericAtom();
            			    	state._fsp--;

            			    	adaptor.AddChild(root_0, numericAtom24.Tree);
            			    	// Highest-precedence binary level, so 2 * 3 + 1 returns 6 to
            			    	// numeric_add_sub before the addition happens.
            			    	retval.value *= (numericAtom24 != null) ? numericAtom24.value : default(int);
            			    	 DebugInfo("num mdm " + retval.value+" ("+((numericAtom22 != null) ? numericAtom22.value : default(int))+" * "+((numericAtom24 != null) ? numericAtom24.value : default(int))+")"); 

            			    }
            			    break;
            			case 2 :
            			    // ServiceParameterDisplayAntlr.g:108:11: DIVIDE numericAtom
            			    {
            			    	DIVIDE25=(IToken)Match(input,DIVIDE,FOLLOW_DIVIDE_in_numeric_mult_div593); 
            			    		DIVIDE25_tree = (object)adaptor.Create(DIVIDE25);
            			    		adaptor.AddChild(root_0, DIVIDE25_tree);

            			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div597);
            			    	numericAtom26 = numericAtom();
            			    	state._fsp--;

            			    	adaptor.AddChild(root_0, numericAtom26.Tree);
            			    	// Integer division truncates toward zero, e.g. 7 / 2 gives 3 and 2
            			    	// * 7 / 4 gives 14 / 4 = 3; a zero divisor throws
            			    	// DivideByZeroException, which is not a RecognitionException, so
            			    	// it escapes every catch in this class to the caller.
            			    	retval.value /= (numericAtom26 != null) ? numericAtom26.value : default(int);
            			    	 DebugInfo("num mdm " + retval.value+" ("+((numericAtom22 != null) ? numericAtom22.value : default(int))+" / "+((numericAtom26 != null) ? numericAtom26.value : default(int))+")"); 

            			    }
            			    break;
            			case 3 :
            			    // ServiceParameterDisplayAntlr.g:111:11: MODULUS numericAtom
            			    {
            			    	MODULUS27=(IToken)Match(input,MODULUS,FOLLOW_MODULUS_in_numeric_mult_div606); 
            			    		MODULUS27_tree = (object)adaptor.Create(MODULUS27);
            			    		adaptor.AddChild(root_0, MODULUS27_tree);

            			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div610);
            			    	numericAtom28 = numericAtom();
            			    	state._fsp--;

            			    	adaptor.AddChild(root_0, numericAtom28.Tree);
            			    	// The remainder takes the sign of the dividend, e.g. 7 % 3 gives 1
            			    	// and (0 - 7) % 3 gives -1; a zero divisor throws as for division.
            			    	retval.value %= (numericAtom28 != null) ? numericAtom28.value : default(int);
            			    	 DebugInfo("num mdm " + retval.value+" ("+((numericAtom22 != null) ? numericAtom22.value : default(int))+" %% "+((numericAtom28 != null) ? numericAtom28.value : default(int))+")"); 

            			    }
            			    break;

            			default:
            			    goto loop6;
            	    }
            	} while (true);

            	loop6:
            		;	// Stops C# compiler whinging that label 'loop6' has no statements

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "numeric_mult_div"

    public class numericAtom_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Value of a single atom; stays 0 for STRING and for any alternative that fails.
        /// </summary>
        public int value;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "numericAtom"
    // ServiceParameterDisplayAntlr.g:115:1: numericAtom returns [int value] : ( INT | HEX | 'CURRENT' LPAREN INT RPAREN | 'ABS' LPAREN numeric RPAREN | driveCode | LPAREN numeric RPAREN | STRING );
    public ServiceParameterDisplayAntlrParser.numericAtom_return numericAtom() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.numericAtom_return retval = new ServiceParameterDisplayAntlrParser.numericAtom_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken INT29 = null;
        IToken HEX30 = null;
        IToken string_literal31 = null;
        IToken LPAREN32 = null;
        IToken INT33 = null;
        IToken RPAREN34 = null;
        IToken string_literal35 = null;
        IToken LPAREN36 = null;
        IToken RPAREN38 = null;
        IToken LPAREN40 = null;
        IToken RPAREN42 = null;
        IToken STRING43 = null;
        ServiceParameterDisplayAntlrParser.numeric_return numeric37 = default(ServiceParameterDisplayAntlrParser.numeric_return);

        ServiceParameterDisplayAntlrParser.driveCode_return driveCode39 = default(ServiceParameterDisplayAntlrParser.driveCode_return);

        ServiceParameterDisplayAntlrParser.numeric_return numeric41 = default(ServiceParameterDisplayAntlrParser.numeric_return);

        object INT29_tree=null;
        object HEX30_tree=null;
        object string_literal31_tree=null;
        object LPAREN32_tree=null;
        object INT33_tree=null;
        object RPAREN34_tree=null;
        object string_literal35_tree=null;
        object LPAREN36_tree=null;
        object RPAREN38_tree=null;
        object LPAREN40_tree=null;
        object RPAREN42_tree=null;
        object STRING43_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:116:5: ( INT | HEX | 'CURRENT' LPAREN INT RPAREN | 'ABS' LPAREN numeric RPAREN | driveCode | LPAREN numeric RPAREN | STRING )
            int alt7 = 7;
            // One lookahead token selects the alternative; the keyword cases use the raw types 33,
            // 34 and 35, which tokenNames lists as 'CURRENT', 'ABS' and 'DRIVE_CODE'.
            switch ( input.LA(1) ) 
            {
            case INT:
            	{
                alt7 = 1;
                }
                break;
            case HEX:
            	{
                alt7 = 2;
                }
                break;
            case 33:
            	{
                alt7 = 3;
                }
                break;
            case 34:
            	{
                alt7 = 4;
                }
                break;
            case 35:
            	{
                alt7 = 5;
                }
                break;
            case LPAREN:
            	{
                alt7 = 6;
                }
                break;
            case STRING:
            	{
                alt7 = 7;
                }
                break;
            	default:
            	    // The throw is inside the try, so this method's own catch reports it and
            	    // returns value 0 with an error node; e.g. an expression that ends straight
            	    // after an operator reaches this case.
            	    NoViableAltException nvae_d7s0 =
            	        new NoViableAltException("", 7, 0, input);

            	    throw nvae_d7s0;
            }

            switch (alt7) 
            {
                case 1 :
                    // ServiceParameterDisplayAntlr.g:117:5: INT
                    {
                    	// Each alternative creates its own nil root, because root_0 is needed only
                    	// once the alternative is known.
                    	root_0 = (object)adaptor.Nil();

                    	INT29=(IToken)Match(input,INT,FOLLOW_INT_in_numericAtom646); 
                    		INT29_tree = (object)adaptor.Create(INT29);
                    		adaptor.AddChild(root_0, INT29_tree);

                    	// int.Parse reads the decimal text and throws OverflowException for a
                    	// literal beyond int range, such as 2147483648; that exception is not
                    	// caught here.
                    	retval.value = (INT29 != null) ? int.Parse((INT29 != null ? INT29.Text : null)) : default(int);
                    	 DebugInfo("INT "+((INT29 != null) ? INT29.Text : null)); 

                    }
                    break;
                case 2 :
                    // ServiceParameterDisplayAntlr.g:119:7: HEX
                    {
                    	root_0 = (object)adaptor.Nil();

                    	HEX30=(IToken)Match(input,HEX,FOLLOW_HEX_in_numericAtom656); 
                    		HEX30_tree = (object)adaptor.Create(HEX30);
                    		adaptor.AddChild(root_0, HEX30_tree);

                    	// The HEX token's text is passed as matched to DriveSupport.ParseHexValue,
                    	// and its int result becomes the atom value.
                    	retval.value = DriveSupport.ParseHexValue((HEX30 != null ? HEX30.Text : null));
                    	 DebugInfo("HEX "+((HEX30 != null) ? HEX30.Text : null)); 

                    }
                    break;
                case 3 :
                    // ServiceParameterDisplayAntlr.g:121:7: 'CURRENT' LPAREN INT RPAREN
                    {
                    	root_0 = (object)adaptor.Nil();

                    	string_literal31=(IToken)Match(input,33,FOLLOW_33_in_numericAtom663); 
                    		string_literal31_tree = (object)adaptor.Create(string_literal31);
                    		adaptor.AddChild(root_0, string_literal31_tree);

                    	LPAREN32=(IToken)Match(input,LPAREN,FOLLOW_LPAREN_in_numericAtom665); 
                    		LPAREN32_tree = (object)adaptor.Create(LPAREN32);
                    		adaptor.AddChild(root_0, LPAREN32_tree);

                    	INT33=(IToken)Match(input,INT,FOLLOW_INT_in_numericAtom669); 
                    		INT33_tree = (object)adaptor.Create(INT33);
                    		adaptor.AddChild(root_0, INT33_tree);

                    	RPAREN34=(IToken)Match(input,RPAREN,FOLLOW_RPAREN_in_numericAtom671); 
                    		RPAREN34_tree = (object)adaptor.Create(RPAREN34);
                    		adaptor.AddChild(root_0, RPAREN34_tree);

                    	// Only a decimal INT literal is accepted inside the parentheses; its text
                    	// is parsed and passed to GetCurrentValue, e.g. CURRENT(3) asks the
                    	// evaluator for 3 and uses its answer as the atom.
                    	retval.value = evaluator.GetCurrentValue((INT33 != null) ? int.Parse((INT33 != null ? INT33.Text : null)) : default(int));
                    	 DebugInfo("CURRENT "+((INT33 != null) ? INT33.Text : null)); 

                    }
                    break;
                case 4 :
                    // ServiceParameterDisplayAntlr.g:123:7: 'ABS' LPAREN numeric RPAREN
                    {
                    	root_0 = (object)adaptor.Nil();

                    	string_literal35=(IToken)Match(input,34,FOLLOW_34_in_numericAtom678); 
                    		string_literal35_tree = (object)adaptor.Create(string_literal35);
                    		adaptor.AddChild(root_0, string_literal35_tree);

                    	LPAREN36=(IToken)Match(input,LPAREN,FOLLOW_LPAREN_in_numericAtom680); 
                    		LPAREN36_tree = (object)adaptor.Create(LPAREN36);
                    		adaptor.AddChild(root_0, LPAREN36_tree);

                    	PushFollow(FOLLOW_numeric_in_numericAtom684);
                    	numeric37 = numeric();
                    	state._fsp--;

                    	adaptor.AddChild(root_0, numeric37.Tree);
                    	RPAREN38=(IToken)Match(input,RPAREN,FOLLOW_RPAREN_in_numericAtom686); 
                    		RPAREN38_tree = (object)adaptor.Create(RPAREN38);
                    		adaptor.AddChild(root_0, RPAREN38_tree);

                    	// The inner expression restarts at numeric, so ABS(2 - 5) evaluates 2 - 5
                    	// = -3 and passes -3 to GetAbsResult; the atom value is whatever the
                    	// evaluator returns.
                    	retval.value = evaluator.GetAbsResult((numeric37 != null) ? numeric37.value : default(int));
                    	 DebugInfo("ABS "+((INT33 != null) ? INT33.Text : null)); 

                    }
                    break;
                case 5 :
                    // ServiceParameterDisplayAntlr.g:125:7: driveCode
                    {
                    	root_0 = (object)adaptor.Nil();

                    	PushFollow(FOLLOW_driveCode_in_numericAtom697);
                    	driveCode39 = driveCode();
                    	state._fsp--;

                    	adaptor.AddChild(root_0, driveCode39.Tree);
                    	// driveCode returns its number in the field code, not value, so it is
                    	// copied across here.
                    	retval.value = (driveCode39 != null) ? driveCode39.code : default(int);
                    }
                    break;
                case 6 :
                    // ServiceParameterDisplayAntlr.g:126:7: LPAREN numeric RPAREN
                    {
                    	root_0 = (object)adaptor.Nil();

                    	// Unlike the CURRENT and ABS cases, the parentheses are matched but not
                    	// added to the tree, so a bracketed group contributes only the inner
                    	// expression's nodes.
                    	LPAREN40=(IToken)Match(input,LPAREN,FOLLOW_LPAREN_in_numericAtom706); 
                    	PushFollow(FOLLOW_numeric_in_numericAtom711);
                    	numeric41 = numeric();
                    	state._fsp--;

                    	adaptor.AddChild(root_0, numeric41.Tree);
                    	RPAREN42=(IToken)Match(input,RPAREN,FOLLOW_RPAREN_in_numericAtom713); 
                    	// The bracketed value passes through unchanged; only grouping changes,
                    	// e.g. (1 + 2) * 3 gives 9 where 1 + 2 * 3 gives 7.
                    	retval.value = (numeric41 != null) ? numeric41.value : default(int);
                    	 DebugInfo("Bracketed expr " + ((numeric41 != null) ? numeric41.value : default(int))); 

                    }
                    break;
                case 7 :
                    // ServiceParameterDisplayAntlr.g:127:7: STRING
                    {
                    	root_0 = (object)adaptor.Nil();

                    	// No value is assigned in this alternative, so a STRING atom evaluates to
                    	// 0, e.g. 5 + a STRING operand gives 5.
                    	STRING43=(IToken)Match(input,STRING,FOLLOW_STRING_in_numericAtom725); 
                    		STRING43_tree = (object)adaptor.Create(STRING43);
                    		adaptor.AddChild(root_0, STRING43_tree);

                    	 DebugInfo("UNKNOWN VAL "+((STRING43 != null) ? STRING43.Text : null)); DebugInfo("numeric atom"+retval.value); 

                    }
                    break;

            }
            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "numericAtom"

    public class driveCode_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Holds the number read from the evaluator's DriveCode property.
        /// </summary>
        public int code;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "driveCode"
    // ServiceParameterDisplayAntlr.g:133:1: driveCode returns [int code] : 'DRIVE_CODE' ;
    public ServiceParameterDisplayAntlrParser.driveCode_return driveCode() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.driveCode_return retval = new ServiceParameterDisplayAntlrParser.driveCode_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken string_literal44 = null;

        object string_literal44_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:134:5: ( 'DRIVE_CODE' )
            // ServiceParameterDisplayAntlr.g:134:7: 'DRIVE_CODE'
            {
            	root_0 = (object)adaptor.Nil();

            	// Matches the 'DRIVE_CODE' keyword by its raw type 35; the property is read on
            	// every match, so two occurrences in one expression query the evaluator twice.
            	string_literal44=(IToken)Match(input,35,FOLLOW_35_in_driveCode748); 
            		string_literal44_tree = (object)adaptor.Create(string_literal44);
            		adaptor.AddChild(root_0, string_literal44_tree);

            	retval.code = evaluator.DriveCode;
            	 DebugInfo("DRIVE_CODE "+retval.code); 

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "driveCode"

    public class isKw_return : ParserRuleReturnScope<IToken>
    {
        /// <summary>
        /// Holds the evaluator's IsKw() answer.
        /// </summary>
        public bool b;
        private object tree;
        public object Tree
        {
        	get { return tree; }
        	set { tree = (object) value; }
        }
    };

    // $ANTLR start "isKw"
    // ServiceParameterDisplayAntlr.g:138:1: isKw returns [bool b] : 'IS_KW' ;
    public ServiceParameterDisplayAntlrParser.isKw_return isKw() // throws RecognitionException [1]
    {   
        ServiceParameterDisplayAntlrParser.isKw_return retval = new ServiceParameterDisplayAntlrParser.isKw_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken string_literal45 = null;

        object string_literal45_tree=null;

        try 
    	{
            // ServiceParameterDisplayAntlr.g:139:5: ( 'IS_KW' )
            // ServiceParameterDisplayAntlr.g:139:7: 'IS_KW'
            {
            	root_0 = (object)adaptor.Nil();

            	// Matches 'IS_KW' by its raw type 36 and stores the evaluator's IsKw() result;
            	// numericAtom has no branch for type 36, so this rule runs only when called
            	// directly.
            	string_literal45=(IToken)Match(input,36,FOLLOW_36_in_isKw769); 
            		string_literal45_tree = (object)adaptor.Create(string_literal45);
            		adaptor.AddChild(root_0, string_literal45_tree);

            	retval.b = evaluator.IsKw();

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), re);

        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "isKw"


	private void InitializeCyclicDFAs()
	{
	}

    #region Follow sets
    /// <summary>
    /// Each follow set holds the token types allowed after the element named in the field
    /// (element_in_rule plus a position suffix); Match and PushFollow hand it to the runtime so
    /// Recover knows where to resynchronise, so each set must stay in step with the rule code
    /// above.
    /// </summary>
    public static readonly BitSet FOLLOW_numeric_in_output309 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_numeric_or_in_numeric329 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_numeric_xor_in_numeric_or351 = new BitSet(new ulong[]{0x0000000000000042UL});
    public static readonly BitSet FOLLOW_BITWISE_OR_in_numeric_or359 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_xor_in_numeric_or363 = new BitSet(new ulong[]{0x0000000000000042UL});
    public static readonly BitSet FOLLOW_numeric_and_in_numeric_xor392 = new BitSet(new ulong[]{0x0000000000000102UL});
    public static readonly BitSet FOLLOW_XOR_in_numeric_xor398 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_and_in_numeric_xor402 = new BitSet(new ulong[]{0x0000000000000102UL});
    public static readonly BitSet FOLLOW_numeric_shift_in_numeric_and429 = new BitSet(new ulong[]{0x0000000000000082UL});
    public static readonly BitSet FOLLOW_BITWISE_AND_in_numeric_and436 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_shift_in_numeric_and440 = new BitSet(new ulong[]{0x0000000000000082UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift465 = new BitSet(new ulong[]{0x0000000000600002UL});
    public static readonly BitSet FOLLOW_SHIFT_LEFT_in_numeric_shift471 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift475 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_SHIFT_RIGHT_in_numeric_shift487 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift491 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub521 = new BitSet(new ulong[]{0x0000000000030002UL});
    public static readonly BitSet FOLLOW_ADD_in_numeric_add_sub527 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub531 = new BitSet(new ulong[]{0x0000000000030002UL});
    public static readonly BitSet FOLLOW_SUBTRACT_in_numeric_add_sub540 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub544 = new BitSet(new ulong[]{0x0000000000030002UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div574 = new BitSet(new ulong[]{0x00000000001C0002UL});
    public static readonly BitSet FOLLOW_MULTIPLY_in_numeric_mult_div580 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div584 = new BitSet(new ulong[]{0x00000000001C0002UL});
    public static readonly BitSet FOLLOW_DIVIDE_in_numeric_mult_div593 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div597 = new BitSet(new ulong[]{0x00000000001C0002UL});
    public static readonly BitSet FOLLOW_MODULUS_in_numeric_mult_div606 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div610 = new BitSet(new ulong[]{0x00000000001C0002UL});
    public static readonly BitSet FOLLOW_INT_in_numericAtom646 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_HEX_in_numericAtom656 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_33_in_numericAtom663 = new BitSet(new ulong[]{0x0000000000800000UL});
    public static readonly BitSet FOLLOW_LPAREN_in_numericAtom665 = new BitSet(new ulong[]{0x0000000004000000UL});
    public static readonly BitSet FOLLOW_INT_in_numericAtom669 = new BitSet(new ulong[]{0x0000000001000000UL});
    public static readonly BitSet FOLLOW_RPAREN_in_numericAtom671 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_34_in_numericAtom678 = new BitSet(new ulong[]{0x0000000000800000UL});
    public static readonly BitSet FOLLOW_LPAREN_in_numericAtom680 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_in_numericAtom684 = new BitSet(new ulong[]{0x0000000001000000UL});
    public static readonly BitSet FOLLOW_RPAREN_in_numericAtom686 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_driveCode_in_numericAtom697 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_LPAREN_in_numericAtom706 = new BitSet(new ulong[]{0x0000000E1C800000UL});
    public static readonly BitSet FOLLOW_numeric_in_numericAtom711 = new BitSet(new ulong[]{0x0000000001000000UL});
    public static readonly BitSet FOLLOW_RPAREN_in_numericAtom713 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_STRING_in_numericAtom725 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_35_in_driveCode748 = new BitSet(new ulong[]{0x0000000000000002UL});
    /// <summary>
    /// Passed only by isKw's Match of the 'IS_KW' keyword.
    /// </summary>
    public static readonly BitSet FOLLOW_36_in_isKw769 = new BitSet(new ulong[]{0x0000000000000002UL});
    #endregion

}

}
