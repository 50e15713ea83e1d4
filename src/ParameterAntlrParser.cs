using System.Collections.Generic;using System;using System.Diagnostics;using System.IO;using Antlr.Runtime;using IList 		= System.Collections.IList;using ArrayList 	= System.Collections.ArrayList;using IDictionary	= System.Collections.IDictionary;using Hashtable 	= System.Collections.Hashtable;
namespace DriveSupport 
{
/// <summary>
/// Recursive-descent recognizer built on Antlr.Runtime.Parser; it inherits input, state, Match,
/// PushFollow, ReportError and Recover, and each rule picks an alternative by peeking one token
/// ahead, except paramSet, which peeks up to seven.
/// </summary>
public class ParameterAntlrParser : Parser 
{

    /// <summary>
    /// Starts from a fresh RecognizerSharedState, so error flags and the follow stack belong to
    /// this parser alone.
    /// </summary>
    public ParameterAntlrParser(ITokenStream input) 
		: this(input, new RecognizerSharedState()) 
	{
	}
    
    /// <summary>
    /// Passing an existing state lets several recognizers share one follow stack and error status;
    /// the base constructor stores input and state before the DFA setup call runs.
    /// </summary>
    public ParameterAntlrParser(ITokenStream input, RecognizerSharedState state) : base(input, state) 
	{
		// Its body is empty, so after construction the parser only still needs an evaluator from
		// SetEvaluator before it can run rules that query outside values.
		InitializeCyclicDFAs();
    }
    
    /// <summary>
    /// The base class looks up token names here when it formats error messages; the array index is
    /// the token type, so type 25 shows as SEMI.
    /// </summary>
    override public string[] TokenNames {
		get { return ParameterAntlrParser.tokenNames; }
    }
    /// <summary>
    /// Returns a fixed path string naming the grammar; none of the parsing rules in this class read
    /// it.
    /// </summary>
    override public string GrammarFileName {
		get { return "D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ParameterAntlr.g";}
    }


    /// <summary>
    /// -1 is outside every lookahead test in the rules, so loops that peek at the next token simply
    /// stop when input runs out.
    /// </summary>
    public const int EOF=-1;
    /// <summary>
    /// T__35 to T__46 are keyword and punctuation tokens whose text sits in tokenNames at the same
    /// index: 35 is 'if', 36 '{', 37 '}', 38 'else', 39 'SET_PARAM_VALUE', and 41 is the single
    /// token ').' that closes a parameter reference.
    /// </summary>
    public const int T__37=37;
    public const int T__38=38;
    public const int T__39=39;
    /// <summary>
    /// The named token types run from 4 to 34 and double as indexes into tokenNames, so renumbering
    /// one here without matching changes wherever tokens are produced would make the parser, the
    /// stream and the messages disagree.
    /// </summary>
    public const int LOGICAL_OR=4;
    public const int T__35=35;
    public const int LOGICAL_AND=5;
    public const int BITWISE_OR=6;
    public const int T__36=36;
    public const int WS=34;
    public const int BITWISE_AND=7;
    public const int COMMENT=33;
    public const int XOR=8;
    /// <summary>
    /// PARAM_STRING_MODIFIER (32) and PARAM_INT_MODIFIER (31) are the only tokens that tell the
    /// string and integer forms of SET_PARAM_VALUE apart; paramSet looks seven tokens ahead to
    /// reach them.
    /// </summary>
    public const int PARAM_STRING_MODIFIER=32;
    public const int EQ=9;
    public const int NEQ=10;
    public const int GT=11;
    public const int LT=12;
    public const int GTE=13;
    public const int LTE=14;
    public const int ASSIGN=15;
    public const int ADD=16;
    public const int SUBTRACT=17;
    public const int MULTIPLY=18;
    public const int DIVIDE=19;
    public const int MODULUS=20;
    public const int SHIFT_LEFT=21;
    public const int SHIFT_RIGHT=22;
    public const int LPAREN=23;
    public const int RPAREN=24;
    public const int SEMI=25;
    public const int TRUE=26;
    public const int FALSE=27;
    /// <summary>
    /// INT, HEX and STRING must stay consecutive, because several rules test INT &lt;= type &lt;=
    /// STRING as a single range.
    /// </summary>
    public const int INT=28;
    public const int HEX=29;
    public const int STRING=30;
    public const int PARAM_INT_MODIFIER=31;
    /// <summary>
    /// Types 43, 44 and 45 ('PARAM_VALUE', 'DRIVE_CODE', 'DRIVE_SUB_CODE') are likewise tested as
    /// the range 43..45 wherever a numeric operand may start.
    /// </summary>
    public const int T__45=45;
    public const int T__44=44;
    public const int T__40=40;
    public const int T__46=46;
    public const int T__41=41;
    public const int T__42=42;
    public const int T__43=43;


	/// <summary>
	/// Source of every outside value and target of every parameter write; it stays null until
	/// SetEvaluator runs, and a rule touching it then throws NullReferenceException, which the
	/// RecognitionException handlers do not catch.
	/// </summary>
	private IParamEvaluator evaluator;

	/// <summary>
	/// Each rule reads this field at the moment it runs, so swapping the evaluator between parses
	/// changes where later reads and writes go.
	/// </summary>
	public void SetEvaluator(IParamEvaluator e) {
		evaluator = e;
	}


    // $ANTLR start "selective"

	public int selective(bool ConditionTrue) 	{
		// Parses one or more consecutive if statements and returns the value picked by the last
		// branch that assigned ret, or 0 if none did; e.g. 'if' LPAREN TRUE RPAREN '{' INT 5 SEMI
		// '}' yields 5. ConditionTrue is false inside a block that is not taken, so sets there are
		// parsed but not performed.
		int ret = 0;

		// Result of this if's condition; it chooses which block may set ret and is combined with
		// ConditionTrue before being passed into nested rules.
		bool expr7 = false;

		int numeric_or_set_param8 = 0;

		int selective9 = 0;

		int selective10 = 0;


		try 
    	{
    	    // Counts if statements parsed at this level; the loop needs at least one or it throws
    	    // EarlyExitException.
    	    int cnt6 = 0;
    	    do 
    	    {
    	        int alt6 = 2;
    	        // input.LA(1) peeks at the next token type without consuming it; only 'if' (35)
    	        // continues the loop, anything else ends it.
    	        int LA6_1 = input.LA(1);
    	        
    	        if ( (LA6_1 == 35) )
    	        {
    	            alt6 = 1;
    	        }
    	        
    	        
    	        switch (alt6) 
    	        {
    	            case 1 :
    	                {
    	                // Consumes 'if' and LPAREN; the condition is fully evaluated here, before
    	                // either block is read.
    	                Match(input,35,FOLLOW_35_in_selective313); 
    	                Match(input,LPAREN,FOLLOW_LPAREN_in_selective315); 
    	                // Each PushFollow is paired with the state._fsp-- after the call, which
    	                // pops the follow set again; dropping either half leaves the follow stack
    	                // out of step, and later error recovery then uses the wrong follow sets.
    	                PushFollow(FOLLOW_expr_in_selective319);
    	                expr7 = expr();
    	                state._fsp--;
    	                Match(input,RPAREN,FOLLOW_RPAREN_in_selective321); 
    	                // Consumes '{' (36); the block that follows must hold one or more items.
    	                Match(input,36,FOLLOW_36_in_selective323); 
    	                int cnt2 = 0;
    	                do 
    	                {
    	                    int alt2 = 2;
    	                    int LA2_1 = input.LA(1);
    	                    
    	                    // An item may start with INT, HEX, STRING, 'if', 'SET_PARAM_VALUE',
    	                    // 'PARAM_VALUE', 'DRIVE_CODE' or 'DRIVE_SUB_CODE'; any other token,
    	                    // such as '}', ends the item loop.
    	                    if ( ((LA2_1 >= INT && LA2_1 <= STRING) || LA2_1 == 35 || LA2_1 == 39 || (LA2_1 >= 43 && LA2_1 <= 45)) )
    	                    {
    	                        alt2 = 1;
    	                    }
    	                    
    	                    
    	                    switch (alt2) 
    	                    {
    	                        case 1 :
    	                            {
    	                            int alt1 = 2;
    	                            int LA1_1 = input.LA(1);
    	                            
    	                            // The same set without 'if' starts a numeric-or-set item,
    	                            // while 'if' starts a nested if statement handled by
    	                            // recursion.
    	                            if ( ((LA1_1 >= INT && LA1_1 <= STRING) || LA1_1 == 39 || (LA1_1 >= 43 && LA1_1 <= 45)) )
    	                            {
    	                                alt1 = 1;
    	                            }
    	                            else if ( (LA1_1 == 35) )
    	                            {
    	                                alt1 = 2;
    	                            }
    	                            else 
    	                            {
    	                                NoViableAltException nvae_d1s0 =
    	                                    new NoViableAltException("", 1, 0, input);
    	                            
    	                                throw nvae_d1s0;
    	                            }
    	                            switch (alt1) 
    	                            {
    	                                case 1 :
    	                                    {
    	                                    PushFollow(FOLLOW_numeric_or_set_param_in_selective333);
    	                                    // A set inside this block runs only when all enclosing
    	                                    // conditions and this one hold; a numeric item is
    	                                    // still evaluated when they do not, so evaluator reads
    	                                    // inside it still happen.
    	                                    numeric_or_set_param8 = numeric_or_set_param(ConditionTrue && expr7);
    	                                    state._fsp--;
    	                                    // Every numeric or set item in a block ends with SEMI;
    	                                    // nested if statements take none.
    	                                    Match(input,SEMI,FOLLOW_SEMI_in_selective337); 
    	                                    // The last item of a taken block wins: INT 1 SEMI INT
    	                                    // 2 SEMI leaves ret at 2, and a set item contributes
    	                                    // -1.
    	                                    if(expr7==true) {ret=numeric_or_set_param8;DebugInfo("selective "+ret);}
    	                                    
    	                                    }
    	                                    break;
    	                                case 2 :
    	                                    {
    	                                    PushFollow(FOLLOW_selective_in_selective352);
    	                                    // Recursion allows nesting to any depth; the nested
    	                                    // call also consumes any further if statements that
    	                                    // directly follow it in the block.
    	                                    selective9 = selective(ConditionTrue && expr7);
    	                                    state._fsp--;
    	                                    // Precedence makes this ConditionTrue && (expr7 ==
    	                                    // true), so a nested result replaces ret only when the
    	                                    // whole chain down to this if is taken.
    	                                    if(ConditionTrue && expr7==true) {ret=selective9;}
    	                                    
    	                                    }
    	                                    break;
    	                            
    	                            }
    	                            
    	                            }
    	                            break;
    	                    
    	                        default:
    	                            // An empty block, '{' straight followed by '}', leaves cnt2 at
    	                            // 0 and throws EarlyExitException, which the catch at the end
    	                            // of this method handles.
    	                            if ( cnt2 >= 1 ) goto loop2;
    	                            EarlyExitException eee2 =
    	                                new EarlyExitException(2, input);
    	                            throw eee2;
    	                    }
    	                    
    	                    cnt2++;
    	                } while (true);
    	                
    	                loop2:
    	                	;	// Stops C# compiler whining that label 'loop2' has no statements
    	                
    	                // Consumes the '}' (37) that closes the then-block.
    	                Match(input,37,FOLLOW_37_in_selective367); 
    	                int alt5 = 2;
    	                int LA5_1 = input.LA(1);
    	                
    	                // The else part is optional; without 'else' (38) the statement ends after
    	                // '}'.
    	                if ( (LA5_1 == 38) )
    	                {
    	                    alt5 = 1;
    	                }
    	                switch (alt5) 
    	                {
    	                    case 1 :
    	                        {
    	                        Match(input,38,FOLLOW_38_in_selective373); 
    	                        int alt4 = 2;
    	                        int LA4_1 = input.LA(1);
    	                        
    	                        // After 'else' comes either a '{' block or directly another 'if',
    	                        // forming an else-if chain; any other token raises
    	                        // NoViableAltException.
    	                        if ( (LA4_1 == 36) )
    	                        {
    	                            alt4 = 1;
    	                        }
    	                        else if ( (LA4_1 == 35) )
    	                        {
    	                            alt4 = 2;
    	                        }
    	                        else 
    	                        {
    	                            NoViableAltException nvae_d4s0 =
    	                                new NoViableAltException("", 4, 0, input);
    	                        
    	                            throw nvae_d4s0;
    	                        }
    	                        switch (alt4) 
    	                        {
    	                            case 1 :
    	                                {
    	                                Match(input,36,FOLLOW_36_in_selective378); 
    	                                int cnt3 = 0;
    	                                do 
    	                                {
    	                                    int alt3 = 3;
    	                                    int LA3_1 = input.LA(1);
    	                                    
    	                                    if ( ((LA3_1 >= INT && LA3_1 <= STRING) || LA3_1 == 39 || (LA3_1 >= 43 && LA3_1 <= 45)) )
    	                                    {
    	                                        alt3 = 1;
    	                                    }
    	                                    else if ( (LA3_1 == 35) )
    	                                    {
    	                                        alt3 = 2;
    	                                    }
    	                                    
    	                                    
    	                                    switch (alt3) 
    	                                	{
    	                                	    case 1 :
    	                                	        {
    	                                	        PushFollow(FOLLOW_numeric_or_set_param_in_selective388);
    	                                	        // Sets in the else block run only when the enclosing
    	                                	        // chain is taken and this condition was false.
    	                                	        numeric_or_set_param8 = numeric_or_set_param(ConditionTrue && !expr7);
    	                                	        state._fsp--;
    	                                	        Match(input,SEMI,FOLLOW_SEMI_in_selective392); 
    	                                	        // Mirrors the then-block: with a FALSE condition, an
    	                                	        // else block holding INT 7 SEMI makes the result 7.
    	                                	        if(expr7==false) { ret=numeric_or_set_param8;}
    	                                	        
    	                                	        }
    	                                	        break;
    	                                	    case 2 :
    	                                	        {
    	                                	        PushFollow(FOLLOW_selective_in_selective408);
    	                                	        selective10 = selective(ConditionTrue && !expr7);
    	                                	        state._fsp--;
    	                                	        // Parsed as ConditionTrue && ((!expr7) == true),
    	                                	        // because ! binds tighter than == and == binds
    	                                	        // tighter than &&.
    	                                	        if(ConditionTrue && !expr7==true) {ret=selective10;}
    	                                	        
    	                                	        }
    	                                	        break;
    	                                	
    	                                	    default:
    	                                	    	// An empty else block throws EarlyExitException just
    	                                	    	// like an empty then-block.
    	                                	    	if ( cnt3 >= 1 )
    	                                	    	    goto loop3;
    	                                	
    	                                        EarlyExitException eee3 =
    	                                            new EarlyExitException(3, input);
    	                                        throw eee3;
    	                                	}
    	                                	
    	                                	cnt3++;
    	                                } while (true);
    	                                
    	                                loop3:
    	                                	;	// Stops C# compiler whining that label 'loop3' has no statements
    	                                
    	                                // Consumes the '}' that closes the else block.
    	                                Match(input,37,FOLLOW_37_in_selective418); 
    	                                
    	                                }
    	                                break;
    	                            case 2 :
    	                                {
    	                                PushFollow(FOLLOW_selective_in_selective426);
    	                                // For else-if the chained statement is parsed by a
    	                                // recursive call with the negated condition folded in, so
    	                                // in 'if' (A) {..} 'else' 'if' (B) {..} the second block
    	                                // runs only when A is false and B is true.
    	                                selective10 = selective(ConditionTrue && !expr7);
    	                                state._fsp--;
    	                                // The chained result replaces ret only when this if was
    	                                // not taken; otherwise ret keeps the then-block's value.
    	                                if(ConditionTrue && expr7==false) {ret=selective10;}
    	                                
    	                                }
    	                                break;
    	                        
    	                        }
    	                        
    	                        }
    	                        break;
    	                
    	                }
    	                
    	                }
    	                break;
    	        
    	            default:
    	                // Several if statements in a row are all parsed by one call; a later one
    	                // whose branch assigns overwrites the value from an earlier one.
    	                if ( cnt6 >= 1 ) goto loop6;
    	                EarlyExitException eee6 =
    	                    new EarlyExitException(6, input);
    	                throw eee6;
    	        }
    	        
    	        cnt6++;
    	    } while (true);
    	    
    	    loop6:
    	    	;	// Stops C# compiler whining that label 'loop6' has no statements
    	    
        }
        catch ( RecognitionException re ) 
    	{
            // ReportError reports the problem through the base class and Recover skips tokens
            // until one in the current follow set, so parsing continues and this method returns
            // the ret built so far.
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        // 0 when no branch assigned, e.g. when the condition was false and there was no else part.
        return ret;
    }

    // $ANTLR end "selective"


    // $ANTLR start "numeric_or_set_param"

	public int numeric_or_set_param(bool ConditionTrue) 	{
		// Returns the value of a numeric item, or -1 after a SET_PARAM_VALUE statement; a first
		// token that fits neither form gives 0.
		int ret = 0;

		int numeric11 = 0;


		try 
    	{
    	    {
    	    int alt7 = 2;
    	    int LA7_1 = input.LA(1);
    	    
    	    // Numeric items start with INT, HEX, STRING or 43..45; 'SET_PARAM_VALUE' (39) starts
    	    // an assignment.
    	    if ( ((LA7_1 >= INT && LA7_1 <= STRING) || (LA7_1 >= 43 && LA7_1 <= 45)) )
    	    {
    	        alt7 = 1;
    	    }
    	    else if ( (LA7_1 == 39) )
    	    {
    	        alt7 = 2;
    	    }
    	    else 
    	    {
    	        NoViableAltException nvae_d7s0 =
    	            new NoViableAltException("", 7, 0, input);
    	    
    	        throw nvae_d7s0;
    	    }
    	    switch (alt7) 
    	    {
    	        case 1 :
    	            {
    	            PushFollow(FOLLOW_numeric_in_numeric_or_set_param470);
    	            // ConditionTrue does not reach this branch, so a numeric item is evaluated the
    	            // same way whether or not its block is taken.
    	            numeric11 = numeric();
    	            state._fsp--;
    	            ret=numeric11; DebugInfo("nosp (num) "+numeric11);
    	            
    	            }
    	            break;
    	        case 2 :
    	            {
    	            PushFollow(FOLLOW_paramSet_in_numeric_or_set_param482);
    	            // ConditionTrue is passed on so the set is suppressed in untaken blocks;
    	            // paramSet's own return value is ignored.
    	            paramSet(ConditionTrue);
    	            state._fsp--;
    	            // -1 marks an assignment item, so a taken block that ends with a set makes
    	            // selective return -1.
    	            ret=-1;DebugInfo("nosp (assign) ");
    	            
    	            }
    	            break;
    	    
    	    }
    	    
    	    
    	    }
    	    
        }
        catch ( RecognitionException re ) 
    	{
            // The item counts as 0 for the enclosing block after recovery.
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numeric_or_set_param"


    // $ANTLR start "processed_value"

	public int processed_value() 	{
		// Computes the right-hand side of an integer SET_PARAM_VALUE: either an if statement chain
		// or one or more numeric-or-set items, returning the chain's result or the last item's
		// value.
		int ret = 0;

		int selective12 = 0;

		int numeric_or_set_param13 = 0;


		try 
    	{
    	    {
    	    int alt9 = 2;
    	    int LA9_1 = input.LA(1);
    	    
    	    // 'if' selects the conditional form; a token that can start a numeric or
    	    // 'SET_PARAM_VALUE' selects the item list.
    	    if ( (LA9_1 == 35) )
    	    {
    	        alt9 = 1;
    	    }
    	    else if ( ((LA9_1 >= INT && LA9_1 <= STRING) || LA9_1 == 39 || (LA9_1 >= 43 && LA9_1 <= 45)) )
    	    {
    	        alt9 = 2;
    	    }
    	    else 
    	    {
    	        NoViableAltException nvae_d9s0 =
    	            new NoViableAltException("", 9, 0, input);
    	    
    	        throw nvae_d9s0;
    	    }
    	    switch (alt9) 
    	    {
    	        case 1 :
    	            {
    	            PushFollow(FOLLOW_selective_in_processed_value507);
    	            // The chain is started with ConditionTrue set to true, so sets inside it
    	            // depend only on its own conditions.
    	            selective12 = selective(true);
    	            state._fsp--;
    	            ret=selective12; DebugInfo("proc val (sel) "+selective12);
    	            
    	            }
    	            break;
    	        case 2 :
    	            {
    	            // Items are read back to back with no separator, and the loop stops at the
    	            // first token that cannot start an item, such as the SEMI ending the
    	            // statement.
    	            int cnt8 = 0;
    	            do 
    	            {
    	                int alt8 = 2;
    	                int LA8_1 = input.LA(1);
    	                
    	                if ( ((LA8_1 >= INT && LA8_1 <= STRING) || LA8_1 == 39 || (LA8_1 >= 43 && LA8_1 <= 45)) )
    	                {
    	                    alt8 = 1;
    	                }
    	                
    	                
    	                switch (alt8) 
    	            	{
    	            	    case 1 :
    	            	        {
    	            	        PushFollow(FOLLOW_numeric_or_set_param_in_processed_value520);
    	            	        numeric_or_set_param13 = numeric_or_set_param(true);
    	            	        state._fsp--;
    	            	        // Each item overwrites ret: INT 3 INT 4 gives 4, and a trailing
    	            	        // set item gives -1.
    	            	        ret=numeric_or_set_param13; DebugInfo("proc val (num) "+numeric_or_set_param13);
    	            	        
    	            	        }
    	            	        break;
    	            	
    	            	    default:
    	            	    	// At least one item is required; a SEMI straight after ASSIGN
    	            	    	// throws EarlyExitException, caught below with ret still 0.
    	            	    	if ( cnt8 >= 1 ) goto loop8;
    	                        EarlyExitException eee =
    	                            new EarlyExitException(8, input);
    	                        throw eee;
    	            	}
    	            	
    	            	cnt8++;
    	            } while (true);
    	            
    	            loop8:
    	            	;	// Stops C# compiler whining that label 'loop8' has no statements
    	            
    	            
    	            }
    	            break;
    	    
    	    }
    	    
    	    
    	    }
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "processed_value"


    // $ANTLR start "int_comparison"

	public bool int_comparison()
    {
		// Reads numeric, a comparison operator, then numeric, and returns the comparison; both
		// operands are fully evaluated first, and a missing or unknown operator makes the result
		// false.
		bool ret = false;

		int numeric14 = 0;

		int numeric15 = 0;

		int numeric16 = 0;

		int numeric17 = 0;

		int numeric18 = 0;

		int numeric19 = 0;

		int numeric20 = 0;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_numeric_in_int_comparison545);
    	    	numeric14 = numeric();
    	    	state._fsp--;
    	    	
    	    	int alt10 = 6;
    	    	// The operator must follow the first operand directly; a bare numeric such as INT
    	    	// 5 used as a condition reaches the default case and raises NoViableAltException.
    	    	switch ( input.LA(1) ) 
    	    	{
    		    case EQ:
    		    	{
    		        alt10 = 1;
    		        }
    		        break;
    		    case NEQ:
    		    	{
    		        alt10 = 2;
    		        }
    		        break;
    		    case LT:
    		    	{
    		        alt10 = 3;
    		        }
    		        break;
    		    case GT:
    		    	{
    		        alt10 = 4;
    		        }
    		        break;
    		    case GTE:
    		    	{
    		        alt10 = 5;
    		        }
    		        break;
    		    case LTE:
    		    	{
    		        alt10 = 6;
    		        }
    		        break;
    		    default:
    		        NoViableAltException nvae_d10s0 =
    		            new NoViableAltException("", 10, 0, input);
    		    
    		        throw nvae_d10s0;
    	    	}
    	    	
    	    	switch (alt10) 
    	    	{
    	    	    case 1 :
    	    	        {
    	    	        Match(input,EQ,FOLLOW_EQ_in_int_comparison552); 
    	    	        PushFollow(FOLLOW_numeric_in_int_comparison556);
    	    	        numeric15 = numeric();
    	    	        state._fsp--;
    	    	        // Compares plain ints: DRIVE_CODE EQ INT 3 is true when the evaluator's
    	    	        // drive code is 3.
    	    	        ret=(numeric14==numeric15);DebugInfo("EQ "+numeric14+" "+numeric15);
    	    	        
    	    	        }
    	    	        break;
    	    	    case 2 :
    	    	        {
    	    	        Match(input,NEQ,FOLLOW_NEQ_in_int_comparison565); 
    	    	        PushFollow(FOLLOW_numeric_in_int_comparison569);
    	    	        numeric16 = numeric();
    	    	        state._fsp--;
    	    	        ret=!(numeric14 == numeric16);DebugInfo("NEQ "+numeric14+" "+numeric16);
    	    	        
    	    	        }
    	    	        break;
    	    	    case 3 :
    	    	        {
    	    	        Match(input,LT,FOLLOW_LT_in_int_comparison578); 
    	    	        PushFollow(FOLLOW_numeric_in_int_comparison582);
    	    	        numeric17 = numeric();
    	    	        state._fsp--;
    	    	        // Strict versus inclusive: INT 2 GT INT 2 is false, while INT 2 GTE INT 2
    	    	        // is true.
    	    	        ret=numeric14 < numeric17;DebugInfo("LT "+numeric14+" "+numeric17);
    	    	        
    	    	        }
    	    	        break;
    	    	    case 4 :
    	    	        {
    	    	        Match(input,GT,FOLLOW_GT_in_int_comparison591); 
    	    	        PushFollow(FOLLOW_numeric_in_int_comparison595);
    	    	        numeric18 = numeric();
    	    	        state._fsp--;
    	    	        ret=numeric14 > numeric18;DebugInfo("GT "+numeric14+" "+numeric18);
    	    	        
    	    	        }
    	    	        break;
    	    	    case 5 :
    	    	        {
    	    	        Match(input,GTE,FOLLOW_GTE_in_int_comparison604); 
    	    	        PushFollow(FOLLOW_numeric_in_int_comparison608);
    	    	        numeric19 = numeric();
    	    	        state._fsp--;
    	    	        ret=numeric14 >= numeric19;DebugInfo("GTE "+numeric14+" "+numeric19);
    	    	        
    	    	        }
    	    	        break;
    	    	    case 6 :
    	    	        {
    	    	        Match(input,LTE,FOLLOW_LTE_in_int_comparison617); 
    	    	        PushFollow(FOLLOW_numeric_in_int_comparison621);
    	    	        numeric20 = numeric();
    	    	        state._fsp--;
    	    	        ret=numeric14 <= numeric20;DebugInfo("LTE "+numeric14+" "+numeric20);
    	    	        
    	    	        }
    	    	        break;
    	    	
    	    	}
    	    	
    	    
    	    }
    	    
        }
        catch ( RecognitionException re ) 
    	{
            // Covers the missing-operator case: the first operand is already consumed, Recover
            // skips ahead and the comparison counts as false.
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "int_comparison"


    // $ANTLR start "expr"

	public bool expr()
    {
		// Evaluates subExprs joined by LOGICAL_OR and LOGICAL_AND strictly left to right with
		// equal precedence: TRUE LOGICAL_OR FALSE LOGICAL_AND FALSE gives (true | false) & false =
		// false.
		bool ret = false;

		bool subExpr21 = false;

		bool subExpr22 = false;

		bool subExpr23 = false;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_subExpr_in_expr653);
    	    	subExpr21 = subExpr();
    	    	state._fsp--;
    	    	ret=subExpr21;
    	    	// Loops while the next token is LOGICAL_OR or LOGICAL_AND; any other token, such
    	    	// as RPAREN, ends the chain.
    	    	do 
    	    	{
    	    	    int alt11 = 3;
    	    	    int LA11_1 = input.LA(1);
    	    	    
    	    	    if ( (LA11_1 == LOGICAL_OR) )
    	    	    {
    	    	        alt11 = 1;
    	    	    }
    	    	    else if ( (LA11_1 == LOGICAL_AND) )
    	    	    {
    	    	        alt11 = 2;
    	    	    }
    	    	    
    	    	    
    	    	    switch (alt11) 
    			    {
    			    	case 1 :
    			    	    {
    			    	    Match(input,LOGICAL_OR,FOLLOW_LOGICAL_OR_in_expr666); 
    			    	    PushFollow(FOLLOW_subExpr_in_expr670);
    			    	    subExpr22 = subExpr();
    			    	    state._fsp--;
    			    	    // Both operands are parsed and evaluated because their tokens must be
    			    	    // consumed; there is no short-circuit, so evaluator calls in the right
    			    	    // operand happen even when the result is already decided.
    			    	    ret|=subExpr22;
    			    	    
    			    	    }
    			    	    break;
    			    	case 2 :
    			    	    {
    			    	    Match(input,LOGICAL_AND,FOLLOW_LOGICAL_AND_in_expr684); 
    			    	    PushFollow(FOLLOW_subExpr_in_expr688);
    			    	    subExpr23 = subExpr();
    			    	    state._fsp--;
    			    	    // With ret already false the result stays false, but the right operand
    			    	    // has still been evaluated.
    			    	    ret&=subExpr23;
    			    	    
    			    	    }
    			    	    break;
    			    
    			    	default:
    			    	    goto loop11;
    	    	    }
    	    	} while (true);
    	    	
    	    	loop11:
    	    		;	// Stops C# compiler whining that label 'loop11' has no statements
    	    	
    	    
    	    }
    	    
        }
        catch ( RecognitionException re ) 
    	{
            // After recovery the chain ends with the value built so far, e.g. true if only a
            // leading TRUE was read.
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "expr"


    // $ANTLR start "subExpr"

	public bool subExpr()
    {
		// Produces one boolean operand: a parenthesised expr, an integer comparison, TRUE or
		// FALSE, or the IS_KW query; a token that starts none of these gives false.
		bool ret = false;

		bool expr24 = false;

		bool int_comparison25 = false;

		bool isKw26 = false;


		try 
    	{
    	    {
    	    int alt12 = 5;
    	    switch ( input.LA(1) ) 
    	    {
    	    case LPAREN:
    	    	{
    	        alt12 = 1;
    	        }
    	        break;
    	    // Every token that can start a numeric leads to int_comparison, so a numeric operand
    	    // in a condition needs a comparison operator after it.
    	    case INT:
    	    case HEX:
    	    case STRING:
    	    case 43:
    	    case 44:
    	    case 45:
    	    	{
    	        alt12 = 2;
    	        }
    	        break;
    	    case TRUE:
    	    	{
    	        alt12 = 3;
    	        }
    	        break;
    	    case FALSE:
    	    	{
    	        alt12 = 4;
    	        }
    	        break;
    	    case 46:
    	    	{
    	        alt12 = 5;
    	        }
    	        break;
    	    default:
    	        NoViableAltException nvae_d12s0 =
    	            new NoViableAltException("", 12, 0, input);
    	    
    	        throw nvae_d12s0;
    	    }
    	    
    	    switch (alt12) 
    	    {
    	        case 1 :
    	            {
    	            // Parentheses override the left-to-right chaining in expr: TRUE LOGICAL_OR
    	            // (FALSE LOGICAL_AND FALSE) is true.
    	            Match(input,LPAREN,FOLLOW_LPAREN_in_subExpr730); 
    	            PushFollow(FOLLOW_expr_in_subExpr734);
    	            expr24 = expr();
    	            state._fsp--;
    	            Match(input,RPAREN,FOLLOW_RPAREN_in_subExpr736); 
    	            ret=expr24;
    	            
    	            }
    	            break;
    	        case 2 :
    	            {
    	            PushFollow(FOLLOW_int_comparison_in_subExpr750);
    	            int_comparison25 = int_comparison();
    	            state._fsp--;
    	            ret=int_comparison25;DebugInfo("int comp "+int_comparison25);
    	            
    	            }
    	            break;
    	        case 3 :
    	            {
    	            Match(input,TRUE,FOLLOW_TRUE_in_subExpr765); 
    	            ret=true;
    	            
    	            }
    	            break;
    	        case 4 :
    	            {
    	            Match(input,FALSE,FOLLOW_FALSE_in_subExpr776); 
    	            ret=false;
    	            
    	            }
    	            break;
    	        case 5 :
    	            {
    	            PushFollow(FOLLOW_isKw_in_subExpr791);
    	            // The evaluator's IsKw is called once each time this token is parsed, taken
    	            // branch or not.
    	            isKw26 = isKw();
    	            state._fsp--;
    	            ret=isKw26;DebugInfo("is kW "+isKw26);
    	            
    	            }
    	            break;
    	    
    	    }
    	    
    	    
    	    }
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "subExpr"


    // $ANTLR start "numeric"

	public int numeric() 	{
		// Entry rule for integer expressions; it returns numeric_or's value unchanged, numeric_or
		// being the lowest precedence level.
		int ret = 0;

		int numeric_or27 = 0;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_numeric_or_in_numeric815);
    	    	numeric_or27 = numeric_or();
    	    	state._fsp--;
    	    	ret=numeric_or27;DebugInfo("numeric "+numeric_or27);
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numeric"


    // $ANTLR start "numeric_or"

	public int numeric_or() 	{
		// BITWISE_OR over numeric_xor terms, left to right; the loosest integer operator.
		int ret = 0;

		int numeric_xor28 = 0;

		int numeric_xor29 = 0;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_numeric_xor_in_numeric_or837);
    	    	numeric_xor28 = numeric_xor();
    	    	state._fsp--;
    	    	ret=numeric_xor28;
    	    	do 
    	    	{
    	    	    int alt13 = 2;
    	    	    int LA13_1 = input.LA(1);
    	    	    
    	    	    if ( (LA13_1 == BITWISE_OR) )
    	    	    {
    	    	        alt13 = 1;
    	    	    }
    	    	    
    	    	    
    	    	    switch (alt13) 
    			    {
    			    	case 1 :
    			    	    {
    			    	    Match(input,BITWISE_OR,FOLLOW_BITWISE_OR_in_numeric_or845); 
    			    	    PushFollow(FOLLOW_numeric_xor_in_numeric_or849);
    			    	    numeric_xor29 = numeric_xor();
    			    	    state._fsp--;
    			    	    // e.g. INT 6 BITWISE_AND INT 3 BITWISE_OR INT 8: the and binds tighter
    			    	    // and gives 2, then 2 | 8 = 10.
    			    	    ret|=numeric_xor29;DebugInfo("num or "+ret+" ("+numeric_xor28+" | "+numeric_xor29+")");
    			    	    
    			    	    }
    			    	    break;
    			    
    			    	default:
    			    	    goto loop13;
    	    	    }
    	    	} while (true);
    	    	
    	    	loop13:
    	    		;	// Stops C# compiler whining that label 'loop13' has no statements
    	    	
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numeric_or"


    // $ANTLR start "numeric_xor"

	public int numeric_xor() 	{
		// XOR binds tighter than BITWISE_OR and looser than BITWISE_AND.
		int ret = 0;

		int numeric_and30 = 0;

		int numeric_and31 = 0;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_numeric_and_in_numeric_xor878);
    	    	numeric_and30 = numeric_and();
    	    	state._fsp--;
    	    	ret=numeric_and30;
    	    	do 
    	    	{
    	    	    int alt14 = 2;
    	    	    int LA14_1 = input.LA(1);
    	    	    
    	    	    if ( (LA14_1 == XOR) )
    	    	    {
    	    	        alt14 = 1;
    	    	    }
    	    	    
    	    	    
    	    	    switch (alt14) 
    			    {
    			    	case 1 :
    			    	    {
    			    	    Match(input,XOR,FOLLOW_XOR_in_numeric_xor884); 
    			    	    PushFollow(FOLLOW_numeric_and_in_numeric_xor888);
    			    	    numeric_and31 = numeric_and();
    			    	    state._fsp--;
    			    	    // e.g. INT 5 XOR INT 1 BITWISE_AND INT 3 evaluates 1 & 3 = 1 first,
    			    	    // then 5 ^ 1 = 4.
    			    	    ret^=numeric_and31;DebugInfo("num xor "+ret+" ("+numeric_and30+" ^ "+numeric_and31+")");
    			    	    
    			    	    }
    			    	    break;
    			    
    			    	default:
    			    	    goto loop14;
    	    	    }
    	    	} while (true);
    	    	
    	    	loop14:
    	    		;	// Stops C# compiler whining that label 'loop14' has no statements
    	    	
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numeric_xor"


    // $ANTLR start "numeric_and"

	public int numeric_and() 	{
		// BITWISE_AND over numeric_shift terms, left to right.
		int ret = 0;

		int numeric_shift32 = 0;

		int numeric_shift33 = 0;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_numeric_shift_in_numeric_and915);
    	    	numeric_shift32 = numeric_shift();
    	    	state._fsp--;
    	    	ret=numeric_shift32;DebugInfo("num and "+ret);
    	    	do 
    	    	{
    	    	    int alt15 = 2;
    	    	    int LA15_1 = input.LA(1);
    	    	    
    	    	    if ( (LA15_1 == BITWISE_AND) )
    	    	    {
    	    	        alt15 = 1;
    	    	    }
    	    	    
    	    	    
    	    	    switch (alt15) 
    			    {
    			    	case 1 :
    			    	    {
    			    	    Match(input,BITWISE_AND,FOLLOW_BITWISE_AND_in_numeric_and922); 
    			    	    PushFollow(FOLLOW_numeric_shift_in_numeric_and926);
    			    	    numeric_shift33 = numeric_shift();
    			    	    state._fsp--;
    			    	    // Chained: 7 & 6 & 3 gives 6 after the first step and 2 after the
    			    	    // second.
    			    	    ret&=numeric_shift33;DebugInfo("num and "+ret+" ("+numeric_shift32+" & "+numeric_shift33+")");
    			    	    
    			    	    }
    			    	    break;
    			    
    			    	default:
    			    	    goto loop15;
    	    	    }
    	    	} while (true);
    	    	
    	    	loop15:
    	    		;	// Stops C# compiler whining that label 'loop15' has no statements
    	    	
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numeric_and"


    // $ANTLR start "numeric_shift"

	public int numeric_shift() 	{
		// Allows at most one shift at this level: an optional SHIFT_LEFT or SHIFT_RIGHT with an
		// add_sub operand on each side, so a second shift operator is not consumed by this rule.
		int ret = 0;

		int numeric_add_sub34 = 0;

		int numeric_add_sub35 = 0;

		int numeric_add_sub36 = 0;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift951);
    	    	numeric_add_sub34 = numeric_add_sub();
    	    	state._fsp--;
    	    	ret=numeric_add_sub34;
    	    	int alt16 = 3;
    	    	int LA16_1 = input.LA(1);
    	    	
    	    	if ( (LA16_1 == SHIFT_LEFT) )
    	    	{
    	    	    alt16 = 1;
    	    	}
    	    	else if ( (LA16_1 == SHIFT_RIGHT) )
    	    	{
    	    	    alt16 = 2;
    	    	}
    	    	switch (alt16) 
    	    	{
    	    	    case 1 :
    	    	        {
    	    	        Match(input,SHIFT_LEFT,FOLLOW_SHIFT_LEFT_in_numeric_shift957); 
    	    	        PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift961);
    	    	        numeric_add_sub35 = numeric_add_sub();
    	    	        state._fsp--;
    	    	        // Operands come from add_sub, so INT 1 SHIFT_LEFT INT 2 ADD INT 1 is 1 <<
    	    	        // 3 = 8; C# uses only the low five bits of an int shift count, so a count
    	    	        // of 33 shifts by 1.
    	    	        ret <<= numeric_add_sub35;DebugInfo("num shift "+ret+" ("+numeric_add_sub34+" << "+numeric_add_sub35+")");
    	    	        
    	    	        }
    	    	        break;
    	    	    case 2 :
    	    	        {
    	    	        Match(input,SHIFT_RIGHT,FOLLOW_SHIFT_RIGHT_in_numeric_shift973); 
    	    	        PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift977);
    	    	        numeric_add_sub36 = numeric_add_sub();
    	    	        state._fsp--;
    	    	        // >> on int keeps the sign: -8 >> 1 gives -4.
    	    	        ret >>= numeric_add_sub36;DebugInfo("num shift "+ret+" ("+numeric_add_sub34+" >> "+numeric_add_sub36+")");
    	    	        
    	    	        }
    	    	        break;
    	    	
    	    	}
    	    	
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numeric_shift"


    // $ANTLR start "numeric_add_sub"

	public int numeric_add_sub() 	{
		// ADD and SUBTRACT over numeric_mult_div terms, left-associative.
		int ret = 0;

		int numeric_mult_div37 = 0;

		int numeric_mult_div38 = 0;

		int numeric_mult_div39 = 0;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub1007);
    	    	numeric_mult_div37 = numeric_mult_div();
    	    	state._fsp--;
    	    	ret=numeric_mult_div37;
    	    	do 
    	    	{
    	    	    int alt17 = 3;
    	    	    int LA17_1 = input.LA(1);
    	    	    
    	    	    if ( (LA17_1 == ADD) )
    	    	    {
    	    	        alt17 = 1;
    	    	    }
    	    	    else if ( (LA17_1 == SUBTRACT) )
    	    	    {
    	    	        alt17 = 2;
    	    	    }
    	    	    
    	    	    
    	    	    switch (alt17) 
    			    {
    			    	case 1 :
    			    	    {
    			    	    Match(input,ADD,FOLLOW_ADD_in_numeric_add_sub1013); 
    			    	    PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub1017);
    			    	    numeric_mult_div38 = numeric_mult_div();
    			    	    state._fsp--;
    			    	    // Plain int arithmetic; in the default unchecked context int.MaxValue
    			    	    // + 1 wraps to int.MinValue.
    			    	    ret+=numeric_mult_div38;DebugInfo("num add "+ret+" ("+numeric_mult_div37+" + "+numeric_mult_div38+")");
    			    	    
    			    	    }
    			    	    break;
    			    	case 2 :
    			    	    {
    			    	    Match(input,SUBTRACT,FOLLOW_SUBTRACT_in_numeric_add_sub1026); 
    			    	    PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub1030);
    			    	    numeric_mult_div39 = numeric_mult_div();
    			    	    state._fsp--;
    			    	    // Left to right: 10 - 3 - 2 gives 7 then 5, not 9.
    			    	    ret-=numeric_mult_div39;DebugInfo("num sub "+ret+" ("+numeric_mult_div37+" - "+numeric_mult_div39+")");
    			    	    
    			    	    }
    			    	    break;
    			    
    			    	default:
    			    	    goto loop17;
    	    	    }
    	    	} while (true);
    	    	
    	    	loop17:
    	    		;	// Stops C# compiler whining that label 'loop17' has no statements
    	    	
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numeric_add_sub"


    // $ANTLR start "numeric_mult_div"

	public int numeric_mult_div() 	{
		// Highest binary precedence: MULTIPLY, DIVIDE and MODULUS over atoms, left to right.
		int ret = 0;

		int numericAtom40 = 0;

		int numericAtom41 = 0;

		int numericAtom42 = 0;

		int numericAtom43 = 0;


		try 
    	{
    	    {
    	    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1060);
    	    	numericAtom40 = numericAtom();
    	    	state._fsp--;
    	    	ret=numericAtom40;
    	    	do 
    	    	{
    	    	    int alt18 = 4;
    	    	    // There is no default case, so any other token leaves alt18 at 4 and ends the
    	    	    // loop.
    	    	    switch ( input.LA(1) ) 
    	    	    {
    	    	    case MULTIPLY:
    	    	    	{
    	    	        alt18 = 1;
    	    	        }
    	    	        break;
    	    	    case DIVIDE:
    	    	    	{
    	    	        alt18 = 2;
    	    	        }
    	    	        break;
    	    	    case MODULUS:
    	    	    	{
    	    	        alt18 = 3;
    	    	        }
    	    	        break;
    	    	    
    	    	    }
    	    	    
    	    	    switch (alt18) 
    			    {
    			    	case 1 :
    			    	    {
    			    	    Match(input,MULTIPLY,FOLLOW_MULTIPLY_in_numeric_mult_div1066); 
    			    	    PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1070);
    			    	    numericAtom41 = numericAtom();
    			    	    state._fsp--;
    			    	    // Left to right with integer division: 7 / 2 * 3 gives 3, then 9.
    			    	    ret*=numericAtom41;DebugInfo("num mdm "+ret+" ("+numericAtom40+" * "+numericAtom41+")");
    			    	    
    			    	    }
    			    	    break;
    			    	case 2 :
    			    	    {
    			    	    Match(input,DIVIDE,FOLLOW_DIVIDE_in_numeric_mult_div1079); 
    			    	    PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1083);
    			    	    numericAtom42 = numericAtom();
    			    	    state._fsp--;
    			    	    // Integer division truncates toward zero: 7 / 2 = 3 and -7 / 2 = -3; a
    			    	    // divisor of 0 throws DivideByZeroException, which the
    			    	    // RecognitionException handlers do not catch.
    			    	    ret/=numericAtom42;DebugInfo("num mdm "+ret+" ("+numericAtom40+" / "+numericAtom42+")");
    			    	    
    			    	    }
    			    	    break;
    			    	case 3 :
    			    	    {
    			    	    Match(input,MODULUS,FOLLOW_MODULUS_in_numeric_mult_div1092); 
    			    	    PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1096);
    			    	    numericAtom43 = numericAtom();
    			    	    state._fsp--;
    			    	    // The sign follows the dividend: -7 % 3 = -1; a zero divisor throws
    			    	    // DivideByZeroException here too.
    			    	    ret%=numericAtom43;DebugInfo("num mdm "+ret+" ("+numericAtom40+" %% "+numericAtom43+")");
    			    	    
    			    	    }
    			    	    break;
    			    
    			    	default:
    			    	    goto loop18;
    	    	    }
    	    	} while (true);
    	    	
    	    	loop18:
    	    		;	// Stops C# compiler whining that label 'loop18' has no statements
    	    	
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numeric_mult_div"


    // $ANTLR start "numericAtom"

	public int numericAtom() 	{
		// Produces one integer from a literal or an evaluator query; there is no unary minus or
		// parenthesised numeric at this level, so an LPAREN here raises NoViableAltException and
		// the atom is 0.
		int ret = 0;

		IToken INT45 = null;
		IToken HEX46 = null;
		IToken STRING49 = null;
		int driveCode47 = 0;

		int driveSubCode48 = 0;

		int paramValue50 = 0;


		try 
    	{
    	    {
    	    int alt19 = 6;
    	    switch ( input.LA(1) ) 
    	    {
    	    case INT:
    	    	{
    	        alt19 = 1;
    	        }
    	        break;
    	    case HEX:
    	    	{
    	        alt19 = 2;
    	        }
    	        break;
    	    case 44:
    	    	{
    	        alt19 = 3;
    	        }
    	        break;
    	    case 45:
    	    	{
    	        alt19 = 4;
    	        }
    	        break;
    	    case 43:
    	    	{
    	        alt19 = 5;
    	        }
    	        break;
    	    case STRING:
    	    	{
    	        alt19 = 6;
    	        }
    	        break;
    	    default:
    	        NoViableAltException nvae_d19s0 =
    	            new NoViableAltException("", 19, 0, input);
    	    
    	        throw nvae_d19s0;
    	    }
    	    
    	    switch (alt19) 
    	    {
    	        case 1 :
    	            {
    	            	INT45=(IToken)Match(input,INT,FOLLOW_INT_in_numericAtom1132); 
    	            	// int.Parse reads the token text; a value beyond int range such as
    	            	// 2147483648 throws OverflowException, which escapes this method.
    	            	ret=(INT45 != null ? int.Parse(INT45.Text) : 0);DebugInfo("INT "+(INT45 != null ? INT45.Text : null));
    	            
    	            }
    	            break;
    	        case 2 :
    	            {
    	            	HEX46=(IToken)Match(input,HEX,FOLLOW_HEX_in_numericAtom1142); 
    	            	// Hex text is converted by ParseHexValue rather than by int.Parse.
    	            	ret=DriveSupport.ParseHexValue((HEX46 != null ? HEX46.Text : null));DebugInfo("HEX "+(HEX46 != null ? HEX46.Text : null));
    	            
    	            }
    	            break;
    	        case 3 :
    	            {
    	            	PushFollow(FOLLOW_driveCode_in_numericAtom1153);
    	            	driveCode47 = driveCode();
    	            	state._fsp--;
    	            	ret=driveCode47;
    	            
    	            }
    	            break;
    	        case 4 :
    	            {
    	            	PushFollow(FOLLOW_driveSubCode_in_numericAtom1165);
    	            	driveSubCode48 = driveSubCode();
    	            	state._fsp--;
    	            	ret=driveSubCode48;
    	            
    	            }
    	            break;
    	        case 5 :
    	            {
    	            	PushFollow(FOLLOW_paramValue_in_numericAtom1177);
    	            	// The parameter is read through the evaluator even inside blocks that are
    	            	// not taken.
    	            	paramValue50 = paramValue();
    	            	state._fsp--;
    	            	ret=paramValue50;DebugInfo("paramValue "+paramValue50);
    	            
    	            }
    	            break;
    	        case 6 :
    	            {
    	            	// A STRING token is consumed but sets nothing, so the atom evaluates to 0;
    	            	// STRING EQ INT 0 is therefore true.
    	            	STRING49=(IToken)Match(input,STRING,FOLLOW_STRING_in_numericAtom1189); 
    	            	DebugInfo("UNKNOWN VAL "+(STRING49 != null ? STRING49.Text : null));DebugInfo("numeric atom"+ret);
    	            
    	            }
    	            break;
    	    
    	    }
    	    
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "numericAtom"


    // $ANTLR start "paramSet"

	public int paramSet(bool ConditionTrue) 	{
		// Chooses between the integer and string forms of SET_PARAM_VALUE, which share the prefix
		// 'SET_PARAM_VALUE' LPAREN INT ',' INT ').', by peeking up to seven tokens; its return
		// value stays 0.
		int ret = 0;

		try 
    	{
    	    {
    	    	int alt20 = 2;
    	    	int LA20_1 = input.LA(1);
    	    	
    	    	// Each nested test checks one more token of the shared prefix; the state number in
    	    	// each NoViableAltException is how many tokens matched before the mismatch.
    	    	if ( (LA20_1 == 39) )
    	    	{
    	    	    int LA20_2 = input.LA(2);
    	    	    
    	    	    if ( (LA20_2 == LPAREN) )
    	    	    {
    	    	        int LA20_3 = input.LA(3);
    	    	        
    	    	        if ( (LA20_3 == INT) )
    	    	        {
    	    	            int LA20_4 = input.LA(4);
    	    	            
    	    	            if ( (LA20_4 == 40) )
    	    	            {
    	    	                int LA20_5 = input.LA(5);
    	    	                
    	    	                if ( (LA20_5 == INT) )
    	    	                {
    	    	                    int LA20_6 = input.LA(6);
    	    	                    
    	    	                    if ( (LA20_6 == 41) )
    	    	                    {
    	    	                        int LA20_7 = input.LA(7);
    	    	                        
    	    	                        // The seventh token decides: PARAM_INT_MODIFIER picks
    	    	                        // paramSetInt, PARAM_STRING_MODIFIER picks paramSetString.
    	    	                        if ( (LA20_7 == PARAM_INT_MODIFIER) )
    	    	                        {
    	    	                            alt20 = 1;
    	    	                        }
    	    	                        else if ( (LA20_7 == PARAM_STRING_MODIFIER) )
    	    	                        {
    	    	                            alt20 = 2;
    	    	                        }
    	    	                        else 
    	    	                        {
    	    	                            NoViableAltException nvae_d20s6 =
    	    	                                new NoViableAltException("", 20, 6, input);
    	    	                        
    	    	                            throw nvae_d20s6;
    	    	                        }
    	    	                    }
    	    	                    else 
    	    	                    {
    	    	                        NoViableAltException nvae_d20s5 =
    	    	                            new NoViableAltException("", 20, 5, input);
    	    	                    
    	    	                        throw nvae_d20s5;
    	    	                    }
    	    	                }
    	    	                else 
    	    	                {
    	    	                    NoViableAltException nvae_d20s4 =
    	    	                        new NoViableAltException("", 20, 4, input);
    	    	                
    	    	                    throw nvae_d20s4;
    	    	                }
    	    	            }
    	    	            else 
    	    	            {
    	    	                NoViableAltException nvae_d20s3 =
    	    	                    new NoViableAltException("", 20, 3, input);
    	    	            
    	    	                throw nvae_d20s3;
    	    	            }
    	    	        }
    	    	        else 
    	    	        {
    	    	            NoViableAltException nvae_d20s2 =
    	    	                new NoViableAltException("", 20, 2, input);
    	    	        
    	    	            throw nvae_d20s2;
    	    	        }
    	    	    }
    	    	    else 
    	    	    {
    	    	        NoViableAltException nvae_d20s1 =
    	    	            new NoViableAltException("", 20, 1, input);
    	    	    
    	    	        throw nvae_d20s1;
    	    	    }
    	    	}
    	    	else 
    	    	{
    	    	    NoViableAltException nvae_d20s0 =
    	    	        new NoViableAltException("", 20, 0, input);
    	    	
    	    	    throw nvae_d20s0;
    	    	}
    	    	switch (alt20) 
    	    	{
    	    	    case 1 :
    	    	        {
    	    	        	PushFollow(FOLLOW_paramSetInt_in_paramSet1214);
    	    	        	// ConditionTrue goes through unchanged; the chosen rule decides
    	    	        	// whether the evaluator is called.
    	    	        	paramSetInt(ConditionTrue);
    	    	        	state._fsp--;
    	    	        
    	    	        }
    	    	        break;
    	    	    case 2 :
    	    	        {
    	    	        	PushFollow(FOLLOW_paramSetString_in_paramSet1220);
    	    	        	paramSetString(ConditionTrue);
    	    	        	state._fsp--;
    	    	        
    	    	        }
    	    	        break;
    	    	
    	    	}
    	    	
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "paramSet"


    // $ANTLR start "paramSetInt"

	public int paramSetInt(bool ConditionTrue) 	{
		// Parses 'SET_PARAM_VALUE' LPAREN INT ',' INT ').' PARAM_INT_MODIFIER ASSIGN value SEMI
		// and, when ConditionTrue holds, passes the two integers, the modifier text and the
		// computed value to the evaluator; its return value stays 0.
		int ret = 0;

		IToken i = null;
		IToken j = null;
		IToken k = null;
		int processed_value51 = 0;


		try 
    	{
    	    {
    	    	Match(input,39,FOLLOW_39_in_paramSetInt1245); 
    	    	Match(input,LPAREN,FOLLOW_LPAREN_in_paramSetInt1247); 
    	    	// i, j and k keep the matched tokens so their text can still be read after the
    	    	// value has been parsed.
    	    	i=(IToken)Match(input,INT,FOLLOW_INT_in_paramSetInt1252); 
    	    	DebugInfo("ParamSet group is: "+(i != null ? int.Parse(i.Text) : 0));
    	    	Match(input,40,FOLLOW_40_in_paramSetInt1257); 
    	    	j=(IToken)Match(input,INT,FOLLOW_INT_in_paramSetInt1316); 
    	    	DebugInfo("paramSet num is: "+(j != null ? int.Parse(j.Text) : 0));
    	    	Match(input,41,FOLLOW_41_in_paramSetInt1349); 
    	    	k=(IToken)Match(input,PARAM_INT_MODIFIER,FOLLOW_PARAM_INT_MODIFIER_in_paramSetInt1355); 
    	    	Match(input,ASSIGN,FOLLOW_ASSIGN_in_paramSetInt1387); 
    	    	PushFollow(FOLLOW_processed_value_in_paramSetInt1394);
    	    	// The value is parsed before ConditionTrue is checked, so its tokens are consumed
    	    	// and any evaluator reads inside it happen either way.
    	    	processed_value51 = processed_value();
    	    	state._fsp--;
    	    	if(ConditionTrue) {
    	    	DebugInfo("setting to value: "+processed_value51);
    	    	// int.Parse runs again on each integer token's text; the modifier is passed as its
    	    	// raw token text.
    	    	evaluator.SetParamValue((i != null ? int.Parse(i.Text) : 0),(j != null ? int.Parse(j.Text) : 0),(k != null ? k.Text : null),processed_value51);
    	    	ret=0;
    	    	} else {
    	    	DebugInfo("NOT setting value ");
    	    	}
    	    	// The closing SEMI is matched after the set, so a missing SEMI is reported only
    	    	// after the evaluator has been called.
    	    	Match(input,SEMI,FOLLOW_SEMI_in_paramSetInt1405); 
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "paramSetInt"


    // $ANTLR start "paramSetString"

	public int paramSetString(bool ConditionTrue) 	{
		// String form: the value is one STRING token between two '"' tokens (42), passed as its
		// token text to the string overload of SetParamValue when ConditionTrue holds.
		int ret = 0;

		IToken i = null;
		IToken j = null;
		IToken k = null;
		IToken l = null;

		try 
    	{
    	    {
    	    	Match(input,39,FOLLOW_39_in_paramSetString1430); 
    	    	Match(input,LPAREN,FOLLOW_LPAREN_in_paramSetString1432); 
    	    	i=(IToken)Match(input,INT,FOLLOW_INT_in_paramSetString1437); 
    	    	DebugInfo("ParamSet group is: "+(i != null ? int.Parse(i.Text) : 0));
    	    	Match(input,40,FOLLOW_40_in_paramSetString1442); 
    	    	j=(IToken)Match(input,INT,FOLLOW_INT_in_paramSetString1501); 
    	    	DebugInfo("paramSet num is: "+(j != null ? int.Parse(j.Text) : 0));
    	    	Match(input,41,FOLLOW_41_in_paramSetString1534); 
    	    	k=(IToken)Match(input,PARAM_STRING_MODIFIER,FOLLOW_PARAM_STRING_MODIFIER_in_paramSetString1540); 
    	    	Match(input,ASSIGN,FOLLOW_ASSIGN_in_paramSetString1572); 
    	    	Match(input,42,FOLLOW_42_in_paramSetString1574); 
    	    	// Only a single STRING token may stand between the two quote tokens.
    	    	l=(IToken)Match(input,STRING,FOLLOW_STRING_in_paramSetString1580); 
    	    	Match(input,42,FOLLOW_42_in_paramSetString1583); 
    	    	// The string is taken literally; unlike the integer form, no processed_value is
    	    	// computed.
    	    	if(ConditionTrue) {
    	    	DebugInfo("setting to String value: "+(l != null ? l.Text : null));
    	    	evaluator.SetParamValue((i != null ? int.Parse(i.Text) : 0),(j != null ? int.Parse(j.Text) : 0),(k != null ? k.Text : null),(l != null ? l.Text : null));
    	    	ret=0;
    	    	} else {DebugInfo("NOT setting String value "); }
    	    	Match(input,SEMI,FOLLOW_SEMI_in_paramSetString1593); 
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "paramSetString"


    // $ANTLR start "paramValue"

	public int paramValue() 	{
		// Reads a parameter through 'PARAM_VALUE' LPAREN INT ',' INT ').' PARAM_INT_MODIFIER and
		// returns evaluator.ParamValue for the two integers and the modifier text; only the
		// integer modifier fits this rule.
		int ret = 0;

		IToken i = null;
		IToken j = null;
		IToken k = null;

		try 
    	{
    	    {
    	    	Match(input,43,FOLLOW_43_in_paramValue1621); 
    	    	Match(input,LPAREN,FOLLOW_LPAREN_in_paramValue1623); 
    	    	i=(IToken)Match(input,INT,FOLLOW_INT_in_paramValue1628); 
    	    	DebugInfo("ParamVal group is: "+(i != null ? int.Parse(i.Text) : 0));
    	    	Match(input,40,FOLLOW_40_in_paramValue1633); 
    	    	j=(IToken)Match(input,INT,FOLLOW_INT_in_paramValue1692); 
    	    	DebugInfo("paramVal num is: "+(j != null ? int.Parse(j.Text) : 0));
    	    	Match(input,41,FOLLOW_41_in_paramValue1725); 
    	    	k=(IToken)Match(input,PARAM_INT_MODIFIER,FOLLOW_PARAM_INT_MODIFIER_in_paramValue1731); 
    	    	// The evaluator is asked each time a reference is parsed; nothing is cached
    	    	// between references.
    	    	ret=evaluator.ParamValue((i != null ? int.Parse(i.Text) : 0),(j != null ? int.Parse(j.Text) : 0),(k != null ? k.Text : null));
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "paramValue"


    // $ANTLR start "driveCode"

	public int driveCode() 	{
		// Matches 'DRIVE_CODE' and returns evaluator.DriveCode, read afresh on every occurrence.
		int ret = 0;

		try 
    	{
    	    {
    	    	Match(input,44,FOLLOW_44_in_driveCode1823); 
    	    	ret=evaluator.DriveCode;DebugInfo("DRIVE_CODE "+ret);
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "driveCode"


    // $ANTLR start "driveSubCode"

	public int driveSubCode() 	{
		// Matches 'DRIVE_SUB_CODE' and returns evaluator.DriveSubCode, read afresh on every
		// occurrence.
		int ret = 0;

		try 
    	{
    	    {
    	    	Match(input,45,FOLLOW_45_in_driveSubCode1842); 
    	    	ret=evaluator.DriveSubCode;DebugInfo("DRIVE_SUB_CODE "+ret);
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "driveSubCode"


    // $ANTLR start "isKw"

	public bool isKw() 	{
		// Matches 'IS_KW' and returns the evaluator's IsKw result as the boolean operand.
		bool ret = false;

		try 
    	{
    	    {
    	    	Match(input,46,FOLLOW_46_in_isKw1864); 
    	    	ret=evaluator.IsKw();
    	    
    	    }
    	    
    	    
        }
        catch ( RecognitionException re ) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }

    // $ANTLR end "isKw"

	private void DebugInfo(string s) {
	}
	

	/// <summary>
	/// Its body is empty, so the constructor's call to it sets up nothing further.
	/// </summary>
	private void InitializeCyclicDFAs()
	{
	}
    
    #region DFA


    /// <summary>
    /// Indexed by token type: entries 0 to 3 are the runtime's reserved names, 4 to 34 the named
    /// tokens, and 35 to 46 the quoted literal text of T__35 to T__46.
    /// </summary>
    public static readonly string[] tokenNames = new string[] 	{
		"<invalid>", 
		"<EOR>", 
		"<DOWN>", 
		"<UP>", 
		"LOGICAL_OR", 
		"LOGICAL_AND", 
		"BITWISE_OR", 
		"BITWISE_AND", 
		"XOR", 
		"EQ", 
		"NEQ", 
		"GT", 
		"LT", 
		"GTE", 
		"LTE", 
		"ASSIGN", 
		"ADD", 
		"SUBTRACT", 
		"MULTIPLY", 
		"DIVIDE", 
		"MODULUS", 
		"SHIFT_LEFT", 
		"SHIFT_RIGHT", 
		"LPAREN", 
		"RPAREN", 
		"SEMI", 
		"TRUE", 
		"FALSE", 
		"INT", 
		"HEX", 
		"STRING", 
		"PARAM_INT_MODIFIER", 
		"PARAM_STRING_MODIFIER", 
		"COMMENT", 
		"WS", 
		"'if'", 
		"'{'", 
		"'}'", 
		"'else'", 
		"'SET_PARAM_VALUE'", 
		"','", 
		"').'", 
		"'\"'", 
		"'PARAM_VALUE'", 
		"'DRIVE_CODE'", 
		"'DRIVE_SUB_CODE'", 
		"'IS_KW'"
    };

    #endregion DFA
    // End of DFA definitions

    #region Follow sets
    public static readonly BitSet FOLLOW_35_in_selective313 = new BitSet(new ulong[]{0x800000UL});
    /// <summary>
    /// Each FOLLOW set holds, as bits indexed by token type, the tokens that may come next at one
    /// point in a rule; Match and PushFollow give them to the base class for error recovery, and
    /// they play no part in choosing alternatives.
    /// </summary>
    public static readonly BitSet FOLLOW_LPAREN_in_selective315 = new BitSet(new ulong[]{0x78007C800000UL});
    public static readonly BitSet FOLLOW_expr_in_selective319 = new BitSet(new ulong[]{0x1000000UL});
    public static readonly BitSet FOLLOW_RPAREN_in_selective321 = new BitSet(new ulong[]{0x1000000000UL});
    public static readonly BitSet FOLLOW_36_in_selective323 = new BitSet(new ulong[]{0x388870000000UL});
    public static readonly BitSet FOLLOW_numeric_or_set_param_in_selective333 = new BitSet(new ulong[]{0x2000000UL});
    public static readonly BitSet FOLLOW_SEMI_in_selective337 = new BitSet(new ulong[]{0x38A870000000UL});
    public static readonly BitSet FOLLOW_selective_in_selective352 = new BitSet(new ulong[]{0x38A870000000UL});
    public static readonly BitSet FOLLOW_37_in_selective367 = new BitSet(new ulong[]{0x4800000002UL});
    public static readonly BitSet FOLLOW_38_in_selective373 = new BitSet(new ulong[]{0x389870000000UL});
    public static readonly BitSet FOLLOW_36_in_selective378 = new BitSet(new ulong[]{0x388870000000UL});
    public static readonly BitSet FOLLOW_numeric_or_set_param_in_selective388 = new BitSet(new ulong[]{0x2000000UL});
    public static readonly BitSet FOLLOW_SEMI_in_selective392 = new BitSet(new ulong[]{0x38A870000000UL});
    public static readonly BitSet FOLLOW_selective_in_selective408 = new BitSet(new ulong[]{0x38A870000000UL});
    public static readonly BitSet FOLLOW_37_in_selective418 = new BitSet(new ulong[]{0x800000002UL});
    public static readonly BitSet FOLLOW_selective_in_selective426 = new BitSet(new ulong[]{0x800000002UL});
    public static readonly BitSet FOLLOW_numeric_in_numeric_or_set_param470 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_paramSet_in_numeric_or_set_param482 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_selective_in_processed_value507 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_numeric_or_set_param_in_processed_value520 = new BitSet(new ulong[]{0x388070000002UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison545 = new BitSet(new ulong[]{0x7E00UL});
    public static readonly BitSet FOLLOW_EQ_in_int_comparison552 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison556 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_NEQ_in_int_comparison565 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison569 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_LT_in_int_comparison578 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison582 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_GT_in_int_comparison591 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison595 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_GTE_in_int_comparison604 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison608 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_LTE_in_int_comparison617 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison621 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_subExpr_in_expr653 = new BitSet(new ulong[]{0x32UL});
    public static readonly BitSet FOLLOW_LOGICAL_OR_in_expr666 = new BitSet(new ulong[]{0x78007C800000UL});
    public static readonly BitSet FOLLOW_subExpr_in_expr670 = new BitSet(new ulong[]{0x32UL});
    public static readonly BitSet FOLLOW_LOGICAL_AND_in_expr684 = new BitSet(new ulong[]{0x78007C800000UL});
    public static readonly BitSet FOLLOW_subExpr_in_expr688 = new BitSet(new ulong[]{0x32UL});
    public static readonly BitSet FOLLOW_LPAREN_in_subExpr730 = new BitSet(new ulong[]{0x78007C800000UL});
    public static readonly BitSet FOLLOW_expr_in_subExpr734 = new BitSet(new ulong[]{0x1000000UL});
    public static readonly BitSet FOLLOW_RPAREN_in_subExpr736 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_int_comparison_in_subExpr750 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_TRUE_in_subExpr765 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_FALSE_in_subExpr776 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_isKw_in_subExpr791 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_numeric_or_in_numeric815 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_numeric_xor_in_numeric_or837 = new BitSet(new ulong[]{0x42UL});
    public static readonly BitSet FOLLOW_BITWISE_OR_in_numeric_or845 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_xor_in_numeric_or849 = new BitSet(new ulong[]{0x42UL});
    public static readonly BitSet FOLLOW_numeric_and_in_numeric_xor878 = new BitSet(new ulong[]{0x102UL});
    public static readonly BitSet FOLLOW_XOR_in_numeric_xor884 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_and_in_numeric_xor888 = new BitSet(new ulong[]{0x102UL});
    public static readonly BitSet FOLLOW_numeric_shift_in_numeric_and915 = new BitSet(new ulong[]{0x82UL});
    public static readonly BitSet FOLLOW_BITWISE_AND_in_numeric_and922 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_shift_in_numeric_and926 = new BitSet(new ulong[]{0x82UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift951 = new BitSet(new ulong[]{0x600002UL});
    public static readonly BitSet FOLLOW_SHIFT_LEFT_in_numeric_shift957 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift961 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_SHIFT_RIGHT_in_numeric_shift973 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift977 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub1007 = new BitSet(new ulong[]{0x30002UL});
    public static readonly BitSet FOLLOW_ADD_in_numeric_add_sub1013 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub1017 = new BitSet(new ulong[]{0x30002UL});
    public static readonly BitSet FOLLOW_SUBTRACT_in_numeric_add_sub1026 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub1030 = new BitSet(new ulong[]{0x30002UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1060 = new BitSet(new ulong[]{0x1C0002UL});
    public static readonly BitSet FOLLOW_MULTIPLY_in_numeric_mult_div1066 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1070 = new BitSet(new ulong[]{0x1C0002UL});
    public static readonly BitSet FOLLOW_DIVIDE_in_numeric_mult_div1079 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1083 = new BitSet(new ulong[]{0x1C0002UL});
    public static readonly BitSet FOLLOW_MODULUS_in_numeric_mult_div1092 = new BitSet(new ulong[]{0x380070000000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1096 = new BitSet(new ulong[]{0x1C0002UL});
    public static readonly BitSet FOLLOW_INT_in_numericAtom1132 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_HEX_in_numericAtom1142 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_driveCode_in_numericAtom1153 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_driveSubCode_in_numericAtom1165 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_paramValue_in_numericAtom1177 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_STRING_in_numericAtom1189 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_paramSetInt_in_paramSet1214 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_paramSetString_in_paramSet1220 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_39_in_paramSetInt1245 = new BitSet(new ulong[]{0x800000UL});
    public static readonly BitSet FOLLOW_LPAREN_in_paramSetInt1247 = new BitSet(new ulong[]{0x10000000UL});
    public static readonly BitSet FOLLOW_INT_in_paramSetInt1252 = new BitSet(new ulong[]{0x10000000000UL});
    public static readonly BitSet FOLLOW_40_in_paramSetInt1257 = new BitSet(new ulong[]{0x10000000UL});
    public static readonly BitSet FOLLOW_INT_in_paramSetInt1316 = new BitSet(new ulong[]{0x20000000000UL});
    public static readonly BitSet FOLLOW_41_in_paramSetInt1349 = new BitSet(new ulong[]{0x80000000UL});
    public static readonly BitSet FOLLOW_PARAM_INT_MODIFIER_in_paramSetInt1355 = new BitSet(new ulong[]{0x8000UL});
    public static readonly BitSet FOLLOW_ASSIGN_in_paramSetInt1387 = new BitSet(new ulong[]{0x388870000000UL});
    public static readonly BitSet FOLLOW_processed_value_in_paramSetInt1394 = new BitSet(new ulong[]{0x2000000UL});
    public static readonly BitSet FOLLOW_SEMI_in_paramSetInt1405 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_39_in_paramSetString1430 = new BitSet(new ulong[]{0x800000UL});
    public static readonly BitSet FOLLOW_LPAREN_in_paramSetString1432 = new BitSet(new ulong[]{0x10000000UL});
    public static readonly BitSet FOLLOW_INT_in_paramSetString1437 = new BitSet(new ulong[]{0x10000000000UL});
    public static readonly BitSet FOLLOW_40_in_paramSetString1442 = new BitSet(new ulong[]{0x10000000UL});
    public static readonly BitSet FOLLOW_INT_in_paramSetString1501 = new BitSet(new ulong[]{0x20000000000UL});
    public static readonly BitSet FOLLOW_41_in_paramSetString1534 = new BitSet(new ulong[]{0x100000000UL});
    public static readonly BitSet FOLLOW_PARAM_STRING_MODIFIER_in_paramSetString1540 = new BitSet(new ulong[]{0x8000UL});
    public static readonly BitSet FOLLOW_ASSIGN_in_paramSetString1572 = new BitSet(new ulong[]{0x40000000000UL});
    public static readonly BitSet FOLLOW_42_in_paramSetString1574 = new BitSet(new ulong[]{0x40000000UL});
    public static readonly BitSet FOLLOW_STRING_in_paramSetString1580 = new BitSet(new ulong[]{0x40000000000UL});
    public static readonly BitSet FOLLOW_42_in_paramSetString1583 = new BitSet(new ulong[]{0x2000000UL});
    public static readonly BitSet FOLLOW_SEMI_in_paramSetString1593 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_43_in_paramValue1621 = new BitSet(new ulong[]{0x800000UL});
    public static readonly BitSet FOLLOW_LPAREN_in_paramValue1623 = new BitSet(new ulong[]{0x10000000UL});
    public static readonly BitSet FOLLOW_INT_in_paramValue1628 = new BitSet(new ulong[]{0x10000000000UL});
    public static readonly BitSet FOLLOW_40_in_paramValue1633 = new BitSet(new ulong[]{0x10000000UL});
    public static readonly BitSet FOLLOW_INT_in_paramValue1692 = new BitSet(new ulong[]{0x20000000000UL});
    public static readonly BitSet FOLLOW_41_in_paramValue1725 = new BitSet(new ulong[]{0x80000000UL});
    public static readonly BitSet FOLLOW_PARAM_INT_MODIFIER_in_paramValue1731 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_44_in_driveCode1823 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_45_in_driveSubCode1842 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_46_in_isKw1864 = new BitSet(new ulong[]{0x2UL});
    #endregion Follow sets
}
}
