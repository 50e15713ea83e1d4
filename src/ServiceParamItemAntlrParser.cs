/*
 * Evaluates a small expression language while parsing it: each rule method consumes tokens from
 * the stream and returns an int or bool result directly, with no tree built. processed_value is
 * the entry point. It reads either an if/else chain through selective, whose conditions come from
 * expr, subExpr and int_comparison, or a run of numeric statements. Numeric values climb a
 * precedence ladder from numeric_or down through xor, and, shift, add/sub and mult/div/mod to
 * numericAtom, where literals and the 'DRIVE_CODE' keyword are read. The 'DRIVE_CODE' and 'IS_KW'
 * keywords are resolved through an evaluator, which SetEvaluator must supply before such input is
 * parsed. Every rule catches RecognitionException, reports it, resynchronises and returns whatever
 * value it had reached.
 */
namespace DriveSupport
{
	using Antlr.Runtime;
	using IList 		= System.Collections.IList;
	using ArrayList 	= System.Collections.ArrayList;

	using IDictionary	= System.Collections.IDictionary;
	using Hashtable 	= System.Collections.Hashtable;


	/// <summary>
	/// Each public rule method matches the grammar rule quoted above it. Rules call one another
	/// recursively, pushing a follow set before each call and popping it after. All of them share
	/// the token stream and the RecognizerSharedState held by the base Parser.
	/// </summary>
	public class ServiceParamItemAntlrParser : Parser
	{
		/// <summary>
		/// Token type numbers. Each value is also the index of that token's name in tokenNames, so
		/// ADD = 16 finds "ADD" at position 16.
		/// </summary>
		public const int ADD = 16;
		public const int BITWISE_OR = 6;
		public const int LT = 12;
		/// <summary>
		/// EOF is -1, below every start token the rules test for. Reaching the end of input
		/// therefore ends each repeated loop, or raises EarlyExitException if the loop has read
		/// nothing yet, and makes each required choice throw NoViableAltException.
		/// </summary>
		public const int EOF = -1;
		public const int ASSIGN = 15;
		public const int SEMI = 25;
		public const int SUBTRACT = 17;
		public const int INT = 28;
		public const int DIVIDE = 19;
		public const int BITWISE_AND = 7;
		public const int XOR = 8;
		public const int RPAREN = 24;
		public const int NEQ = 10;
		public const int LTE = 14;
		public const int MODULUS = 20;
		public const int LOGICAL_AND = 5;
		public const int LPAREN = 23;
		public const int TRUE = 26;
		public const int STRING = 30;
		public const int PARAM_STRING_MODIFIER = 31;
		/// <summary>
		/// The T__ constants stand for the quoted keywords listed in tokenNames: 34 'if', 35 '{',
		/// 36 '}', 37 'else', 38 'DRIVE_CODE', 39 'IS_KW'. The rule methods compare against these
		/// bare numbers rather than the constant names.
		/// </summary>
		public const int T__37 = 37;
		public const int T__38 = 38;
		public const int T__39 = 39;
		public const int T__34 = 34;
		public const int T__35 = 35;
		public const int T__36 = 36;
		public const int EQ = 9;
		public const int MULTIPLY = 18;
		public const int FALSE = 27;
		public const int WS = 33;
		public const int COMMENT = 32;
		public const int LOGICAL_OR = 4;
		public const int SHIFT_LEFT = 21;
		public const int HEX = 29;
		public const int GT = 11;
		public const int SHIFT_RIGHT = 22;
		public const int GTE = 13;
		/// <summary>
		/// Indexed by token type. Slots 0 to 3 are the reserved invalid, end-of-rule, down and up
		/// entries, so the first real token, LOGICAL_OR, sits at 4. The base class reads these
		/// names through TokenNames when it reports errors.
		/// </summary>
		public static readonly string[] tokenNames = new string[] {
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
				"PARAM_STRING_MODIFIER", 
				"COMMENT", 
				"WS", 
				"'if'", 
				"'{'", 
				"'}'", 
				"'else'", 
				"'DRIVE_CODE'", 
				"'IS_KW'"
		};

		/// <summary>
		/// Source of the values for 'DRIVE_CODE' and 'IS_KW'. It stays null until SetEvaluator
		/// runs, and driveCode and isKw read it directly, so it must be set before input containing
		/// either keyword is parsed. A NullReferenceException raised there is not a
		/// RecognitionException, so no rule handler catches it.
		/// </summary>
		private IServiceParamFormatEvaluator evaluator;

		/// <summary>
		/// The evaluator is read each time a keyword occurs rather than captured up front.
		/// Replacing it between parses therefore changes the values that later parses see.
		/// </summary>
		public void SetEvaluator( IServiceParamFormatEvaluator e )
		{
			evaluator = e;
		}

		/// <summary>
		/// Tracing hook with an empty body. The rules still build their message strings before
		/// calling it, but nothing is recorded.
		/// </summary>
		private void DebugInfo( string s )
		{
		}




		/// <summary>
		/// Starts with a fresh RecognizerSharedState. That state carries the follow-set stack
		/// pointer (_fsp) and the error-recovery flags used by every rule.
		/// </summary>
		public ServiceParamItemAntlrParser(ITokenStream input)
			: this(input, new RecognizerSharedState()) {
		}

		/// <summary>
		/// Passing a state object in lets a caller supply its own error and follow-stack
		/// bookkeeping. Every decision in the rules below uses only one token of lookahead, LA(1),
		/// and InitializeCyclicDFAs has an empty body.
		/// </summary>
		public ServiceParamItemAntlrParser(ITokenStream input, RecognizerSharedState state)
			: base(input, state) {
			InitializeCyclicDFAs();
		}
		
		/// <summary>
		/// Lets the base Parser turn numeric token types into readable names in error messages.
		/// </summary>
		override public string[] TokenNames {
			get { return tokenNames; }
		}

		/// <summary>
		/// Reported by the base recognizer in diagnostics; the returned string plays no part in
		/// parsing.
		/// </summary>
		override public string GrammarFileName {
			get { return "D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g"; }
		}


		// $ANTLR start "selective"
		// selective[bool ConditionTrue] returns [int numericValue] : ( 'if' '(' expr ')' '{' ( numeric_or_set_param[ConditionTrue && $expr.result] SEMI | selective[ConditionTrue && $expr.result] )+ '}' ( 'else' ( '{' ( numeric_or_set_param[ConditionTrue && !$expr.result] SEMI | selective[ConditionTrue && !$expr.result] )+ '}' | selective[ConditionTrue && !$expr.result] ) )? )+ ;
		public int selective(bool ConditionTrue)
		{
			// Result of the whole if chain. It stays 0 unless a statement or nested chain on a
			// taken path assigns it, and a later assignment overwrites an earlier one.
			int numericValue = 0;
	        
	        // Condition of the if block currently being read; each new if in the outer loop
	        // overwrites it.
	        bool expr0 = false;

			int numeric_or_set_param1 = 0;

			int selective2 = 0;


			// Catches failures of this rule's own Match calls and decisions. Called rules handle
			// their own errors and return partial values instead of throwing a
			// RecognitionException up to here.
			try 
			{
			    // Counts consecutive if blocks. The outer loop is one-or-more, so "if (...) {...}
			    // if (...) {...}" is read as one chain, and each block may overwrite numericValue.
			    int cnt6 = 0;
			    do 
			    {
			        int alt6 = 2;
			        // LA(1) only peeks at the next token type; nothing is consumed until Match or
			        // a called rule runs.
			        int LA6_0 = input.LA(1);
			        
			        // Only 'if' (34) starts another block; any other token ends the chain once at
			        // least one block has been read.
			        if ( (LA6_0 == 34) )
			        {
			            alt6 = 1;
			        }
			        
			    
			        switch (alt6) 
			    	{
			    		case 1 :
			    		    {
			    		    	// 'if' and '(' must appear in this order. Match consumes the
			    		    	// expected token or signals a recognition error, which the handler
			    		    	// at the end of this rule deals with.
			    		    	Match(input,34,FOLLOW_34_in_selective313); 
			    		    	Match(input,LPAREN,FOLLOW_LPAREN_in_selective315); 
			    		    	// PushFollow records what may follow the call so that recovery
			    		    	// inside expr can resynchronise. The matching state._fsp-- right
			    		    	// after the call pops that entry; dropping either step would leave
			    		    	// the follow stack unbalanced for every later rule.
			    		    	PushFollow(FOLLOW_expr_in_selective319);
			    		    	// The condition is parsed and evaluated even when ConditionTrue is
			    		    	// false, because its tokens must be consumed either way.
			    		    	// ConditionTrue only decides below whether results are adopted.
			    		    	expr0 = expr();
			    		    	state._fsp--;

			    		    	Match(input,RPAREN,FOLLOW_RPAREN_in_selective321); 
			    		    	Match(input,35,FOLLOW_35_in_selective323); 
			    		    	// Counts the statements in the then-block; the braces must hold at
			    		    	// least one.
			    		    	int cnt2 = 0;
			    		    	do 
			    		    	{
			    		    	    int alt2 = 2;
			    		    	    int LA2_0 = input.LA(1);
			    		    	    
			    		    	    // A statement may start with INT, HEX or STRING (types 28 to
			    		    	    // 30), 'DRIVE_CODE' (38) or a nested 'if' (34). A '}' or any
			    		    	    // other token ends the block.
			    		    	    if ( ((LA2_0 >= INT && LA2_0 <= STRING) || LA2_0 == 34 || LA2_0 == 38) )
			    		    	    {
			    		    	        alt2 = 1;
			    		    	    }
			    		    	    
			    		    	
			    		    	    switch (alt2) 
			    		    		{
			    		    			case 1 :
			    		    			    {
			    		    			    	int alt1 = 2;
			    		    			    	int LA1_0 = input.LA(1);
			    		    			    	
			    		    			    	// A numeric start token leads to a statement ending
			    		    			    	// in SEMI; 'if' leads to a nested chain read by a
			    		    			    	// recursive call.
			    		    			    	if ( ((LA1_0 >= INT && LA1_0 <= STRING) || LA1_0 == 38) )
			    		    			    	{
			    		    			    	    alt1 = 1;
			    		    			    	}
			    		    			    	else if ( (LA1_0 == 34) )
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
			    		    			    	        	// numeric_or_set_param returns the numeric value and
			    		    			    	        	// does not consult the flag passed to it. This rule
			    		    			    	        	// matches the trailing SEMI itself.
			    		    			    	        	numeric_or_set_param1 = numeric_or_set_param(ConditionTrue && expr0);
			    		    			    	        	state._fsp--;

			    		    			    	        	Match(input,SEMI,FOLLOW_SEMI_in_selective337); 
			    		    			    	        	// Within a block whose condition held, each
			    		    			    	        	// statement overwrites the result, so "if (TRUE) {
			    		    			    	        	// 1; 2; }" yields 2.
			    		    			    	        	if (expr0)
			    		    			    	        	{
			    		    			    	        		numericValue = numeric_or_set_param1;
			    		    			    	        		DebugInfo( "selective " + numericValue);
			    		    			    	        	}
			    		    			    	        
			    		    			    	        }
			    		    			    	        break;
			    		    			    	    case 2 :
			    		    			    	        {
			    		    			    	        	PushFollow(FOLLOW_selective_in_selective352);
			    		    			    	        	// A nested chain receives the combined flag, so its
			    		    			    	        	// own ConditionTrue is false whenever any enclosing
			    		    			    	        	// condition failed.
			    		    			    	        	selective2 = selective(ConditionTrue && expr0);
			    		    			    	        	state._fsp--;

			    		    			    	        	// A nested result is adopted only when every
			    		    			    	        	// enclosing condition holds. For "if (FALSE) { if
			    		    			    	        	// (TRUE) { 5; } }" the inner call sets its own value
			    		    			    	        	// to 5 and returns it, but here true && false leaves
			    		    			    	        	// the outer result at 0.
			    		    			    	        	if (ConditionTrue && expr0)
			    		    			    	        		numericValue = selective2;
			    		    			    	        
			    		    			    	        }
			    		    			    	        break;
			    		    			    	
			    		    			    	}
			    		    			    
			    		    			    }
			    		    			    break;
			    		    		
			    		    			default:
			    		    			    // Leaves the block after one or more statements. An
			    		    			    // empty block raises EarlyExitException, which this
			    		    			    // rule's handler catches.
			    		    			    if ( cnt2 >= 1 ) goto loop2;
			    		    		            EarlyExitException eee2 =
			    		    		                new EarlyExitException(2, input);
			    		    		            throw eee2;
			    		    	    }
			    		    	    cnt2++;
			    		    	} while (true);

			    		    	loop2:
			    		    		;	// Stops C# compiler whinging that label 'loop2' has no statements

			    		    	// Closing '}' (36) of the then-block.
			    		    	Match(input,36,FOLLOW_36_in_selective367); 
			    		    	int alt5 = 2;
			    		    	int LA5_0 = input.LA(1);
			    		    	
			    		    	// The else part is optional and starts only with 'else' (37).
			    		    	// Without it, the outer loop looks for another 'if'.
			    		    	if ( (LA5_0 == 37) )
			    		    	{
			    		    	    alt5 = 1;
			    		    	}
			    		    	switch (alt5) 
			    		    	{
			    		    	    case 1 :
			    		    	        {
			    		    	        	Match(input,37,FOLLOW_37_in_selective373); 
			    		    	        	int alt4 = 2;
			    		    	        	int LA4_0 = input.LA(1);
			    		    	        	
			    		    	        	// After 'else' comes either a braced block, '{' (35),
			    		    	        	// or a directly following 'if' (34), which forms an
			    		    	        	// else-if chain. Anything else is a
			    		    	        	// NoViableAltException.
			    		    	        	if ( (LA4_0 == 35) )
			    		    	        	{
			    		    	        	    alt4 = 1;
			    		    	        	}
			    		    	        	else if ( (LA4_0 == 34) )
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
			    		    	        	        	Match(input,35,FOLLOW_35_in_selective378); 
			    		    	        	        	int cnt3 = 0;
			    		    	        	        	do 
			    		    	        	        	{
			    		    	        	        	    int alt3 = 3;
			    		    	        	        	    int LA3_0 = input.LA(1);
			    		    	        	        	    
			    		    	        	        	    // Accepts the same starting tokens as the
			    		    	        	        	    // then-block: STRING (30), INT or HEX, 'DRIVE_CODE',
			    		    	        	        	    // or a nested 'if'.
			    		    	        	        	    if ( (LA3_0 == 30 || (LA3_0 >= INT && LA3_0 <= HEX) || LA3_0 == 38) )
			    		    	        	        	    {
			    		    	        	        	        alt3 = 1;
			    		    	        	        	    }
			    		    	        	        	    else if ( (LA3_0 == 34) )
			    		    	        	        	    {
			    		    	        	        	        alt3 = 2;
			    		    	        	        	    }
			    		    	        	        	    
			    		    	        	        	
			    		    	        	        	    switch (alt3) 
			    		    	        	        		{
			    		    	        	        			case 1 :
			    		    	        	        			    {
			    		    	        	        			    	PushFollow(FOLLOW_numeric_or_set_param_in_selective388);
			    		    	        	        			    	numeric_or_set_param1 = numeric_or_set_param(ConditionTrue && !expr0);
			    		    	        	        			    	state._fsp--;

			    		    	        	        			    	Match(input,SEMI,FOLLOW_SEMI_in_selective392); 
			    		    	        	        			    	// Else statements take effect when this if's
			    		    	        	        			    	// condition failed. As in the then-block, the last
			    		    	        	        			    	// statement read wins.
			    		    	        	        			    	if (!expr0)
			    		    	        	        			    		numericValue = numeric_or_set_param1;
			    		    	        	        			    
			    		    	        	        			    }
			    		    	        	        			    break;
			    		    	        	        			case 2 :
			    		    	        	        			    {
			    		    	        	        			    	PushFollow(FOLLOW_selective_in_selective408);
			    		    	        	        			    	selective2 = selective(ConditionTrue && !expr0);
			    		    	        	        			    	state._fsp--;

			    		    	        	        			    	// Nested chains inside the else block are adopted
			    		    	        	        			    	// only when the enclosing conditions hold and this
			    		    	        	        			    	// if's condition was false.
			    		    	        	        			    	if (ConditionTrue && !expr0)
			    		    	        	        			    		numericValue = selective2;
			    		    	        	        			    
			    		    	        	        			    }
			    		    	        	        			    break;
			    		    	        	        		
			    		    	        	        			default:
			    		    	        	        			    if ( cnt3 >= 1 ) goto loop3;
			    		    	        	        		            EarlyExitException eee =
			    		    	        	        		                new EarlyExitException(3, input);
			    		    	        	        		            throw eee;
			    		    	        	        	    }
			    		    	        	        	    cnt3++;
			    		    	        	        	} while (true);

			    		    	        	        	loop3:
			    		    	        	        		;	// Stops C# compiler whinging that label 'loop3' has no statements

			    		    	        	        	// Closing '}' (36) of the else block.
			    		    	        	        	Match(input,36,FOLLOW_36_in_selective418); 
			    		    	        	        
			    		    	        	        }
			    		    	        	        break;
			    		    	        	    case 2 :
			    		    	        	        {
			    		    	        	        	PushFollow(FOLLOW_selective_in_selective426);
			    		    	        	        	// For an else-if, the recursive call reads the rest
			    		    	        	        	// of the chain. With "if (FALSE) { 1; } else if
			    		    	        	        	// (TRUE) { 2; }" the outer condition is false, the
			    		    	        	        	// call receives true && true and returns 2, and that
			    		    	        	        	// value is adopted here.
			    		    	        	        	selective2 = selective(ConditionTrue && !expr0);
			    		    	        	        	state._fsp--;

			    		    	        	        	if (ConditionTrue && !expr0)
			    		    	        	        		numericValue = selective2;
			    		    	        	        
			    		    	        	        }
			    		    	        	        break;
			    		    	        	
			    		    	        	}

			    		    	        
			    		    	        }
			    		    	        break;
			    		    	
			    		    	}

			    		    }
			    		    break;
			    	
			    		default:
			    		    // The chain ends at the first token that is not 'if'. If no block was
			    		    // read at all, this raises an EarlyExitException instead.
			    		    if ( cnt6 >= 1 ) goto loop6;
			    	            EarlyExitException eee6 =
			    	                new EarlyExitException(6, input);
			    	            throw eee6;
			        }
			        cnt6++;
			    } while (true);

			    loop6:
			    	;	// Stops C# compiler whinging that label 'loop6' has no statements

			}

			catch (RecognitionException re) 
			{
				// ReportError records the problem and Recover skips tokens until one in the
				// current follow set. The caller then continues with the numericValue reached so
				// far.
				ReportError(re);
				Recover(input,re);
			}

		    return numericValue;
		}
		// $ANTLR end "selective"


		// $ANTLR start "numeric_or_set_param"
		// numeric_or_set_param[bool ConditionTrue] returns [int numericValue] : numeric ;
		public int numeric_or_set_param(bool ConditionTrue)
		{
			// Returns the value of one numeric expression. ConditionTrue is not consulted here, so
			// callers decide whether to keep the result.
			int numericValue = 0;
	        
	        int numeric3 = 0;

			

			try 
			{
			    {
			    	PushFollow(FOLLOW_numeric_in_numeric_or_set_param470);
			    	numeric3 = numeric();
			    	state._fsp--;

			    	// numeric already catches its own errors, so its partial value is passed
			    	// straight through.
			    	numericValue = numeric3;
			    	DebugInfo( "nosp (num) " + numeric3);
			    
			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return numericValue;
		}
		// $ANTLR end "numeric_or_set_param"


		// $ANTLR start "processed_value"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:105:0: processed_value returns [int numericValue] : ( selective[true] | ( numeric_or_set_param[true] )+ );
		public int processed_value()
		{
			// Entry rule. The result is 0 if no statement or taken branch sets a value, or if
			// parsing fails before one is set.
			int numericValue = 0;
	        
	        int selective4 = 0;

			int numeric_or_set_param5 = 0;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:106:2: ( selective[true] | ( numeric_or_set_param[true] )+ )
			    int alt10 = 2;
			    // The first token alone decides between an if chain and plain statements.
			    int LA10_0 = input.LA(1);
			    
			    // A leading 'if' starts a chain evaluated with ConditionTrue set to true, since
			    // nothing encloses it.
			    if ( (LA10_0 == 34) )
			    {
			        alt10 = 1;
			    }
			    else if ( ((LA10_0 >= INT && LA10_0 <= HEX) || LA10_0 == 30 || LA10_0 == 38) )
			    {
			        alt10 = 2;
			    }
			    else 
			    {
			        // Any other first token, including EOF, raises NoViableAltException. The
			        // handler below catches it and the result stays 0.
			        NoViableAltException nvae_d10s0 =
			            new NoViableAltException("", 8, 0, input);
			    
			        throw nvae_d10s0;
			    }
			    switch (alt10) 
			    {
			        case 1 :
			            // DriveSupport\ServiceParamItemAntlr.g:107:5: selective[true]
			            {
			            	PushFollow(FOLLOW_selective_in_processed_value492);
			            	selective4 = selective(true);
			            	state._fsp--;

			            	numericValue = selective4;
			            	DebugInfo( "proc val (sel) " + selective4);
			            
			            }
			            break;
			        case 2 :
			            // DriveSupport\ServiceParamItemAntlr.g:112:5: ( numeric_or_set_param[true] )+
			            {
			            	// DriveSupport\ServiceParamItemAntlr.g:112:5: ( numeric_or_set_param[true] )+
			            	int cnt9 = 0;
			            	// Reads numeric expressions back to back with no separator matched
			            	// between them, keeping only the last. For example, tokens INT 1 then
			            	// INT 2 parse as two expressions and the result is 2.
			            	do 
			            	{
			            	    int alt9 = 2;
			            	    int LA9_0 = input.LA(1);
			            	    
			            	    if ( ((LA9_0 >= INT && LA9_0 <= HEX) || LA9_0 == 30 || LA9_0 == 38) )
			            	    {
			            	        alt9 = 1;
			            	    }
			            	    
			            	
			            	    switch (alt9) 
			            		{
			            			case 1 :
			            			    // DriveSupport\ServiceParamItemAntlr.g:113:7: numeric_or_set_param[true]
			            			    {
			            			    	PushFollow(FOLLOW_numeric_or_set_param_in_processed_value505);
			            			    	numeric_or_set_param5 = numeric_or_set_param(true);
			            			    	state._fsp--;

			            			    	// Each statement overwrites the previous value rather
			            			    	// than combining with it.
			            			    	numericValue = numeric_or_set_param5;
			            			    	DebugInfo( "proc val (num) " + numeric_or_set_param5);
			            			    
			            			    }
			            			    break;
			            		
			            			default:
			            			    if ( cnt9 >= 1 ) goto loop9;
			            		            EarlyExitException eee =
			            		                new EarlyExitException(7, input);
			            		            throw eee;
			            	    }
			            	    cnt9++;
			            	} while (true);

			            	loop9:
			            		;	// Stops C# compiler whinging that label 'loop9' has no statements

			            
			            }
			            break;
			    
			    }
			}

			catch (RecognitionException re) 
			{
				// Errors are reported and recovered from here; the caller receives the value
				// reached so far.
				ReportError(re);
				Recover(input,re);
			}

		    return numericValue;
		}
		// $ANTLR end "processed_value"



		// $ANTLR start "int_comparison"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:125:0: int_comparison returns [bool boolValue] : left= numeric ( EQ right= numeric | NEQ right= numeric | LT right= numeric | GT right= numeric | GTE right= numeric | LTE right= numeric ) ;
		public bool int_comparison()
		{
			// Stays false when no comparison operator follows the left operand, because the
			// resulting NoViableAltException is caught in this rule.
			bool boolValue = false;
	        
	        int left = 0;

			int right = 0;

			int right2 = 0;

			int right3 = 0;

			int right4 = 0;

			int right5 = 0;

			int right6 = 0;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:126:2: (left= numeric ( EQ right= numeric | NEQ right= numeric | LT right= numeric | GT right= numeric | GTE right= numeric | LTE right= numeric ) )
			    // DriveSupport\ServiceParamItemAntlr.g:126:4: left= numeric ( EQ right= numeric | NEQ right= numeric | LT right= numeric | GT right= numeric | GTE right= numeric | LTE right= numeric )
			    {
			    	PushFollow(FOLLOW_numeric_in_int_comparison530);
			    	// Both operands are full numeric expressions, so arithmetic binds tighter than
			    	// comparison: "1 + 2 EQ 3" compares 3 with 3 and gives true.
			    	left = numeric();
			    	state._fsp--;

			    	// DriveSupport\ServiceParamItemAntlr.g:127:3: ( EQ right= numeric | NEQ right= numeric | LT right= numeric | GT right= numeric | GTE right= numeric | LTE right= numeric )
			    	int alt11 = 6;
			    	// Exactly one operator is read. A second comparison, as in "1 LT 2 LT 3", is
			    	// not consumed by this rule.
			    	switch ( input.LA(1) ) 
			    	{
			    	case EQ:
			    		{
			    	    alt11 = 1;
			    	    }
			    	    break;
			    	case NEQ:
			    		{
			    	    alt11 = 2;
			    	    }
			    	    break;
			    	case LT:
			    		{
			    	    alt11 = 3;
			    	    }
			    	    break;
			    	case GT:
			    		{
			    	    alt11 = 4;
			    	    }
			    	    break;
			    	case GTE:
			    		{
			    	    alt11 = 5;
			    	    }
			    	    break;
			    	case LTE:
			    		{
			    	    alt11 = 6;
			    	    }
			    	    break;
			    		default:
			    		    NoViableAltException nvae_d11s0 =
			    		        new NoViableAltException("", 9, 0, input);
			    	
			    		    throw nvae_d11s0;
			    	}

			    	switch (alt11) 
			    	{
			    	    case 1 :
			    	        // DriveSupport\ServiceParamItemAntlr.g:128:5: EQ right= numeric
			    	        {
			    	        	Match(input,EQ,FOLLOW_EQ_in_int_comparison537); 
			    	        	PushFollow(FOLLOW_numeric_in_int_comparison541);
			    	        	right = numeric();
			    	        	state._fsp--;

			    	        	// Both sides have been evaluated before the comparison;
			    	        	// "DRIVE_CODE EQ 5" reads the evaluator's DriveCode first and then
			    	        	// compares it with 5.
			    	        	boolValue = ( left == right );
			    	        	DebugInfo( "EQ " + left + " " + right );
			    	        
			    	        }
			    	        break;
			    	    case 2 :
			    	        // DriveSupport\ServiceParamItemAntlr.g:132:5: NEQ right= numeric
			    	        {
			    	        	Match(input,NEQ,FOLLOW_NEQ_in_int_comparison550); 
			    	        	PushFollow(FOLLOW_numeric_in_int_comparison554);
			    	        	right2 = numeric();
			    	        	state._fsp--;

			    	        	boolValue = ( left != right2 );
			    	        	DebugInfo( "NEQ " + left + " " + right2 );
			    	        
			    	        }
			    	        break;
			    	    case 3 :
			    	        // DriveSupport\ServiceParamItemAntlr.g:136:5: LT right= numeric
			    	        {
			    	        	Match(input,LT,FOLLOW_LT_in_int_comparison563); 
			    	        	PushFollow(FOLLOW_numeric_in_int_comparison567);
			    	        	right3 = numeric();
			    	        	state._fsp--;

			    	        	// Comparisons are on signed ints, so "1 - 2 LT 0" is true.
			    	        	boolValue = ( left < right3 );
			    	        	DebugInfo( "LT " + left + " " + right3 );
			    	        
			    	        }
			    	        break;
			    	    case 4 :
			    	        // DriveSupport\ServiceParamItemAntlr.g:140:5: GT right= numeric
			    	        {
			    	        	Match(input,GT,FOLLOW_GT_in_int_comparison576); 
			    	        	PushFollow(FOLLOW_numeric_in_int_comparison580);
			    	        	right4 = numeric();
			    	        	state._fsp--;

			    	        	boolValue = ( left > right4 );
			    	        	DebugInfo( "GT " + left + " " + right4 );
			    	        
			    	        }
			    	        break;
			    	    case 5 :
			    	        // DriveSupport\ServiceParamItemAntlr.g:144:5: GTE right= numeric
			    	        {
			    	        	Match(input,GTE,FOLLOW_GTE_in_int_comparison589); 
			    	        	PushFollow(FOLLOW_numeric_in_int_comparison593);
			    	        	right5 = numeric();
			    	        	state._fsp--;

			    	        	// "DRIVE_CODE GTE 10" is true when the evaluator's DriveCode is 10
			    	        	// or more.
			    	        	boolValue = ( left >= right5 );
			    	        	DebugInfo( "GTE " + left + " " + right5 );
			    	        
			    	        }
			    	        break;
			    	    case 6 :
			    	        // DriveSupport\ServiceParamItemAntlr.g:148:5: LTE right= numeric
			    	        {
			    	        	Match(input,LTE,FOLLOW_LTE_in_int_comparison602); 
			    	        	PushFollow(FOLLOW_numeric_in_int_comparison606);
			    	        	right6 = numeric();
			    	        	state._fsp--;

			    	        	boolValue = ( left <= right6 );
			    	        	DebugInfo( "LTE " + left + " " + right6 );
			    	        
			    	        }
			    	        break;
			    	
			    	}


			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return boolValue;
		}
		// $ANTLR end "int_comparison"


		// $ANTLR start "expr"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:153:0: expr returns [bool result] : (e1= subExpr ) ( LOGICAL_OR e2= subExpr | LOGICAL_AND e2= subExpr )* ;
		public bool expr()
		{
			// Stays false if the first operand cannot be parsed.
			bool result = false;
	        
	        bool e1 = false;

			bool e2 = false;


			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:154:2: ( (e1= subExpr ) ( LOGICAL_OR e2= subExpr | LOGICAL_AND e2= subExpr )* )
			    // DriveSupport\ServiceParamItemAntlr.g:154:4: (e1= subExpr ) ( LOGICAL_OR e2= subExpr | LOGICAL_AND e2= subExpr )*
			    {
			    	// DriveSupport\ServiceParamItemAntlr.g:154:4: (e1= subExpr )
			    	// DriveSupport\ServiceParamItemAntlr.g:155:3: e1= subExpr
			    	{
			    		PushFollow(FOLLOW_subExpr_in_expr638);
			    		// The first operand seeds the result; later operands fold into it from
			    		// left to right.
			    		e1 = subExpr();
			    		state._fsp--;

			    		result = e1;
			    	
			    	}

			    	// DriveSupport\ServiceParamItemAntlr.g:157:3: ( LOGICAL_OR e2= subExpr | LOGICAL_AND e2= subExpr )*
			    	do 
			    	{
			    	    int alt12 = 3;
			    	    int LA12_0 = input.LA(1);
			    	    
			    	    // LOGICAL_OR and LOGICAL_AND share one precedence level and apply strictly
			    	    // left to right. "TRUE || FALSE && FALSE" gives (true | false) & false,
			    	    // which is false. Parentheses in subExpr are the only way to group
			    	    // differently.
			    	    if ( (LA12_0 == LOGICAL_OR) )
			    	    {
			    	        alt12 = 1;
			    	    }
			    	    else if ( (LA12_0 == LOGICAL_AND) )
			    	    {
			    	        alt12 = 2;
			    	    }
			    	    
			    	
			    	    switch (alt12) 
			    		{
			    			case 1 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:157:5: LOGICAL_OR e2= subExpr
			    			    {
			    			    	Match(input,LOGICAL_OR,FOLLOW_LOGICAL_OR_in_expr651); 
			    			    	PushFollow(FOLLOW_subExpr_in_expr655);
			    			    	// Every operand is parsed and evaluated even when the result
			    			    	// is already decided, because its tokens must be consumed. The
			    			    	// |= and &= operators on bool do not short-circuit either.
			    			    	e2 = subExpr();
			    			    	state._fsp--;

			    			    	result |= e2;
			    			    
			    			    }
			    			    break;
			    			case 2 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:158:5: LOGICAL_AND e2= subExpr
			    			    {
			    			    	Match(input,LOGICAL_AND,FOLLOW_LOGICAL_AND_in_expr669); 
			    			    	PushFollow(FOLLOW_subExpr_in_expr673);
			    			    	e2 = subExpr();
			    			    	state._fsp--;

			    			    	result &= e2;
			    			    
			    			    }
			    			    break;
			    		
			    			default:
			    			    // Any other token ends the expression; in selective and subExpr
			    			    // that token is expected to be ')'.
			    			    goto loop12;
			    	    }
			    	} while (true);

			    	loop12:
			    		;	// Stops C# compiler whinging that label 'loop12' has no statements


			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return result;
		}
		// $ANTLR end "expr"



		// $ANTLR start "subExpr"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:161:0: subExpr returns [bool result] : ( '(' expr ')' | int_comparison | TRUE | FALSE | isKw );
		public bool subExpr()
		{
			bool result = false;
	        
	        bool expr7 = false;

			bool int_comparison8 = false;

			bool isKw9 = false;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:162:2: ( '(' expr ')' | int_comparison | TRUE | FALSE | isKw )
			    int alt13 = 5;
			    // The first token picks one of five forms. Tokens that can start a number lead to
			    // a comparison, so a bare number is not a condition on its own.
			    switch ( input.LA(1) ) 
			    {
			    case LPAREN:
			    	{
			        alt13 = 1;
			        }
			        break;
			    case HEX:
			    case INT:
			    case STRING:
			    case 38:
			    	{
			        alt13 = 2;
			        }
			        break;
			    case TRUE:
			    	{
			        alt13 = 3;
			        }
			        break;
			    case FALSE:
			    	{
			        alt13 = 4;
			        }
			        break;
			    case 39:
			    	{
			        alt13 = 5;
			        }
			        break;
			    	default:
			    	    NoViableAltException nvae_d13s0 =
			    	        new NoViableAltException("", 11, 0, input);
			    
			    	    // Any other token, for example ')', raises NoViableAltException; the
			    	    // handler catches it and the result stays false.
			    	    throw nvae_d13s0;
			    }
			    
			    switch (alt13) 
			    {
			        case 1 :
			            // DriveSupport\ServiceParamItemAntlr.g:163:5: '(' expr ')'
			            {
			            	// A parenthesised expression regroups operands: "TRUE || (FALSE &&
			            	// FALSE)" gives true, unlike the ungrouped form handled in expr.
			            	Match(input,LPAREN,FOLLOW_LPAREN_in_subExpr715); 
			            	PushFollow(FOLLOW_expr_in_subExpr719);
			            	expr7 = expr();
			            	state._fsp--;

			            	Match(input,RPAREN,FOLLOW_RPAREN_in_subExpr721); 
			            	result = expr7;
			            
			            }
			            break;
			        case 2 :
			            // DriveSupport\ServiceParamItemAntlr.g:165:5: int_comparison
			            {
			            	PushFollow(FOLLOW_int_comparison_in_subExpr735);
			            	// int_comparison reads both operands and the single operator between
			            	// them.
			            	int_comparison8 = int_comparison();
			            	state._fsp--;

			            	result = int_comparison8;
			            	DebugInfo( "int comp " + int_comparison8 );
			            
			            }
			            break;
			        case 3 :
			            // DriveSupport\ServiceParamItemAntlr.g:167:5: TRUE
			            {
			            	Match(input,TRUE,FOLLOW_TRUE_in_subExpr750); 
			            	// TRUE and FALSE are literal conditions that need no evaluator.
			            	result = true;
			            
			            }
			            break;
			        case 4 :
			            // DriveSupport\ServiceParamItemAntlr.g:168:5: FALSE
			            {
			            	Match(input,FALSE,FOLLOW_FALSE_in_subExpr761); 
			            	result = false;
			            
			            }
			            break;
			        case 5 :
			            // DriveSupport\ServiceParamItemAntlr.g:169:5: isKw
			            {
			            	PushFollow(FOLLOW_isKw_in_subExpr776);
			            	// 'IS_KW' takes its value from the evaluator, which must already be
			            	// set.
			            	isKw9 = isKw();
			            	state._fsp--;

			            	result = isKw9;
			            	DebugInfo( "is kW " + isKw9 );
			            
			            }
			            break;
			    
			    }
			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return result;
		}
		// $ANTLR end "subExpr"


		// $ANTLR start "numeric"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:173:0: numeric returns [int value] : v= numeric_or ;
		public int numeric()
		{
			// Top of the numeric precedence ladder. From loosest to tightest the levels are |, ^,
			// &, the shifts, + and -, then *, / and %; each level calls the next tighter one for
			// its operands.
			int value = 0;
	        
	        int v = 0;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:174:2: (v= numeric_or )
			    // DriveSupport\ServiceParamItemAntlr.g:174:4: v= numeric_or
			    {
			    	PushFollow(FOLLOW_numeric_or_in_numeric800);
			    	v = numeric_or();
			    	state._fsp--;

			    	value = v;
			    	DebugInfo( "numeric " + v );
			    
			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "numeric"



		// $ANTLR start "numeric_or"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:181:0: numeric_or returns [int value] : v= numeric_xor ( BITWISE_OR e= numeric_xor )* ;
		public int numeric_or()
		{
			int value = 0;
	        
	        int v = 0;

			int e = 0;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:182:2: (v= numeric_xor ( BITWISE_OR e= numeric_xor )* )
			    // DriveSupport\ServiceParamItemAntlr.g:182:4: v= numeric_xor ( BITWISE_OR e= numeric_xor )*
			    {
			    	PushFollow(FOLLOW_numeric_xor_in_numeric_or822);
			    	v = numeric_xor();
			    	state._fsp--;

			    	// The first operand seeds the value; each further "| operand" folds in from
			    	// the left.
			    	value = v;
			    	// DriveSupport\ServiceParamItemAntlr.g:183:14: ( BITWISE_OR e= numeric_xor )*
			    	do 
			    	{
			    	    int alt14 = 2;
			    	    int LA14_0 = input.LA(1);
			    	    
			    	    // Left-associative loop: "1 | 2 | 4" folds to 3 and then to 7. Because ^
			    	    // and & bind tighter, "1 | 6 & 4" is 1 | 4, which is 5.
			    	    if ( (LA14_0 == BITWISE_OR) )
			    	    {
			    	        alt14 = 1;
			    	    }
			    	    
			    	
			    	    switch (alt14) 
			    		{
			    			case 1 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:183:16: BITWISE_OR e= numeric_xor
			    			    {
			    			    	Match(input,BITWISE_OR,FOLLOW_BITWISE_OR_in_numeric_or830); 
			    			    	PushFollow(FOLLOW_numeric_xor_in_numeric_or834);
			    			    	e = numeric_xor();
			    			    	state._fsp--;

			    			    	value |= e;
			    			    	DebugInfo( "num or " + value + " (" + v + " | " + e + ")" );
			    			    
			    			    }
			    			    break;
			    		
			    			default:
			    			    // Any token other than BITWISE_OR ends this level and returns
			    			    // control to the caller.
			    			    goto loop14;
			    	    }
			    	} while (true);

			    	loop14:
			    		;	// Stops C# compiler whinging that label 'loop14' has no statements


			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "numeric_or"



		// $ANTLR start "numeric_xor"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:186:0: numeric_xor returns [int value] : v= numeric_and ( XOR e= numeric_and )* ;
		public int numeric_xor()
		{
			int value = 0;
	        
	        int v = 0;

			int e = 0;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:187:2: (v= numeric_and ( XOR e= numeric_and )* )
			    // DriveSupport\ServiceParamItemAntlr.g:187:4: v= numeric_and ( XOR e= numeric_and )*
			    {
			    	PushFollow(FOLLOW_numeric_and_in_numeric_xor863);
			    	v = numeric_and();
			    	state._fsp--;

			    	value = v;
			    	// DriveSupport\ServiceParamItemAntlr.g:189:6: ( XOR e= numeric_and )*
			    	do 
			    	{
			    	    int alt15 = 2;
			    	    int LA15_0 = input.LA(1);
			    	    
			    	    // Left-associative loop over XOR operands.
			    	    if ( (LA15_0 == XOR) )
			    	    {
			    	        alt15 = 1;
			    	    }
			    	    
			    	
			    	    switch (alt15) 
			    		{
			    			case 1 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:189:8: XOR e= numeric_and
			    			    {
			    			    	Match(input,XOR,FOLLOW_XOR_in_numeric_xor869); 
			    			    	PushFollow(FOLLOW_numeric_and_in_numeric_xor873);
			    			    	e = numeric_and();
			    			    	state._fsp--;

			    			    	// "6 ^ 3" gives 5. Because & binds tighter, "6 ^ 3 & 1" is 6 ^
			    			    	// 1, which is 7.
			    			    	value ^= e;
			    			    	DebugInfo( "num xor " + value + " (" + v + " ^ " + e + ")" );
			    			    
			    			    }
			    			    break;
			    		
			    			default:
			    			    goto loop15;
			    	    }
			    	} while (true);

			    	loop15:
			    		;	// Stops C# compiler whinging that label 'loop15' has no statements


			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "numeric_xor"



		// $ANTLR start "numeric_and"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:196:0: numeric_and returns [int value] : v= numeric_shift ( BITWISE_AND e= numeric_shift )* ;
		public int numeric_and()
		{
			int value = 0;
	        
	        int v = 0;

			int e = 0;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:197:2: (v= numeric_shift ( BITWISE_AND e= numeric_shift )* )
			    // DriveSupport\ServiceParamItemAntlr.g:197:4: v= numeric_shift ( BITWISE_AND e= numeric_shift )*
			    {
			    	PushFollow(FOLLOW_numeric_shift_in_numeric_and900);
			    	v = numeric_shift();
			    	state._fsp--;

			    	value = v;
			    	DebugInfo( "num and " + value );
			    	// DriveSupport\ServiceParamItemAntlr.g:198:13: ( BITWISE_AND e= numeric_shift )*
			    	do 
			    	{
			    	    int alt16 = 2;
			    	    int LA16_0 = input.LA(1);
			    	    
			    	    // Left-associative loop over BITWISE_AND operands.
			    	    if ( (LA16_0 == BITWISE_AND) )
			    	    {
			    	        alt16 = 1;
			    	    }
			    	    
			    	
			    	    switch (alt16) 
			    		{
			    			case 1 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:198:15: BITWISE_AND e= numeric_shift
			    			    {
			    			    	Match(input,BITWISE_AND,FOLLOW_BITWISE_AND_in_numeric_and907); 
			    			    	PushFollow(FOLLOW_numeric_shift_in_numeric_and911);
			    			    	e = numeric_shift();
			    			    	state._fsp--;

			    			    	// "12 & 10" gives 8. Shifts bind tighter, so "1 << 3 & 15" is
			    			    	// 8 & 15, which is 8.
			    			    	value &= e;
			    			    	DebugInfo( "num and " + value + " (" + v + " & " + e + ")" );
			    			    
			    			    }
			    			    break;
			    		
			    			default:
			    			    goto loop16;
			    	    }
			    	} while (true);

			    	loop16:
			    		;	// Stops C# compiler whinging that label 'loop16' has no statements


			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "numeric_and"



		// $ANTLR start "numeric_shift"
		// numeric_shift returns [int value] : v= numeric_add_sub ( SHIFT_LEFT e= numeric_add_sub | SHIFT_RIGHT e= numeric_add_sub )? ;
		public int numeric_shift()
		{
			int value = 0;
	        
	        int v = 0;

			int e = 0;



			try 
			{
			    {
			    	PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift936);
			    	// The shift amount is itself an add/sub expression, so "1 << 1 + 1" is 1 << 2,
			    	// which is 4.
			    	v = numeric_add_sub();
			    	state._fsp--;

			    	value = v;
			    	// Only one optional shift is read; this is not a loop. After "1 << 2", a
			    	// second shift operator is left unconsumed by the numeric rules.
			    	int alt15 = 3;
			    	int LA15_0 = input.LA(1);
			    	
			    	if ( (LA15_0 == SHIFT_LEFT) )
			    	{
			    	    alt15 = 1;
			    	}
			    	else if ( (LA15_0 == SHIFT_RIGHT) )
			    	{
			    	    alt15 = 2;
			    	}
			    	
			    	switch (alt15) 
			    	{
			    	    case 1 :
			    	        {
			    	        	Match(input,SHIFT_LEFT,FOLLOW_SHIFT_LEFT_in_numeric_shift942); 
			    	        	PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift946);
			    	        	e = numeric_add_sub();
			    	        	state._fsp--;

			    	        	// C# masks an int shift count to its low five bits, so "1 << 33"
			    	        	// yields 2.
			    	        	value <<= e;
			    	        	DebugInfo( "num shift " + value + " (" + v + " << " + e + ")" );
			    	        
			    	        }
			    	        break;
			    	    case 2 :
			    	        {
			    	        	Match(input,SHIFT_RIGHT,FOLLOW_SHIFT_RIGHT_in_numeric_shift958); 
			    	        	PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift962);
			    	        	e = numeric_add_sub();
			    	        	state._fsp--;

			    	        	// The >> operator on int is arithmetic and keeps the sign: "0 - 8
			    	        	// >> 1" is -8 >> 1, which is -4.
			    	        	value >>= e;
			    	        	DebugInfo( "num shift " + value + " (" + v + " >> " + e + ")" );
			    	        
			    	        }
			    	        break;
			    	
			    	}


			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "numeric_shift"



		// $ANTLR start "numeric_add_sub"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:212:0: numeric_add_sub returns [int value] : v= numeric_mult_div ( ADD e= numeric_mult_div | SUBTRACT e= numeric_mult_div )* ;
		public int numeric_add_sub()
		{
			int value = 0;
	        
	        int v = 0;

			int e = 0;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:213:2: (v= numeric_mult_div ( ADD e= numeric_mult_div | SUBTRACT e= numeric_mult_div )* )
			    // DriveSupport\ServiceParamItemAntlr.g:213:4: v= numeric_mult_div ( ADD e= numeric_mult_div | SUBTRACT e= numeric_mult_div )*
			    {
			    	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub992);
			    	v = numeric_mult_div();
			    	state._fsp--;

			    	value = v;
			    	// DriveSupport\ServiceParamItemAntlr.g:216:3: ( ADD e= numeric_mult_div | SUBTRACT e= numeric_mult_div )*
			    	do 
			    	{
			    	    // Left-associative loop: "10 - 3 - 2" folds to 7 and then to 5.
			    	    // Multiplication binds tighter, so "2 + 3 * 4" is 14.
			    	    int alt20 = 3;
			    	    int LA20_0 = input.LA(1);
			    	    
			    	    if ( (LA20_0 == ADD) )
			    	    {
			    	        alt20 = 1;
			    	    }
			    	    else if ( (LA20_0 == SUBTRACT) )
			    	    {
			    	        alt20 = 2;
			    	    }
			    	    
			    	
			    	    switch (alt20) 
			    		{
			    			case 1 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:217:5: ADD e= numeric_mult_div
			    			    {
			    			    	Match(input,ADD,FOLLOW_ADD_in_numeric_add_sub998); 
			    			    	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub1002);
			    			    	e = numeric_mult_div();
			    			    	state._fsp--;

			    			    	// Int addition and subtraction wrap on overflow in C#'s
			    			    	// default unchecked context instead of throwing.
			    			    	value += e;
			    			    	DebugInfo( "num add " + value + " (" + v + " + " + e + ")" );
			    			    
			    			    }
			    			    break;
			    			case 2 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:218:5: SUBTRACT e= numeric_mult_div
			    			    {
			    			    	Match(input,SUBTRACT,FOLLOW_SUBTRACT_in_numeric_add_sub1011); 
			    			    	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub1015);
			    			    	e = numeric_mult_div();
			    			    	state._fsp--;

			    			    	value -= e;
			    			    	DebugInfo( "num sub " + value + " (" + v + " - " + e + ")" );
			    			    
			    			    }
			    			    break;
			    		
			    			default:
			    			    goto loop20;
			    	    }
			    	} while (true);

			    	loop20:
			    		;	// Stops C# compiler whinging that label 'loop20' has no statements


			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "numeric_add_sub"



		// $ANTLR start "numeric_mult_div"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:222:0: numeric_mult_div returns [int value] : v= numericAtom ( MULTIPLY e= numericAtom | DIVIDE e= numericAtom | MODULUS e= numericAtom )* ;
		public int numeric_mult_div()
		{
			int value = 0;
	        
	        int v = 0;

			int e = 0;

			

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:223:2: (v= numericAtom ( MULTIPLY e= numericAtom | DIVIDE e= numericAtom | MODULUS e= numericAtom )* )
			    // DriveSupport\ServiceParamItemAntlr.g:223:4: v= numericAtom ( MULTIPLY e= numericAtom | DIVIDE e= numericAtom | MODULUS e= numericAtom )*
			    {
			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1045);
			    	v = numericAtom();
			    	state._fsp--;

			    	value = v;
			    	// DriveSupport\ServiceParamItemAntlr.g:226:3: ( MULTIPLY e= numericAtom | DIVIDE e= numericAtom | MODULUS e= numericAtom )*
			    	do 
			    	{
			    	    // alt21 stays 4 when the next token is not *, / or %. That value falls to
			    	    // the default branch and ends the loop.
			    	    int alt21 = 4;
			    	    switch ( input.LA(1) ) 
			    	    {
			    	    case MULTIPLY:
			    	    	{
			    	        alt21 = 1;
			    	        }
			    	        break;
			    	    case DIVIDE:
			    	    	{
			    	        alt21 = 2;
			    	        }
			    	        break;
			    	    case MODULUS:
			    	    	{
			    	        alt21 = 3;
			    	        }
			    	        break;
			    	    
			    	    }
			    	
			    	    switch (alt21) 
			    		{
			    			case 1 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:227:5: MULTIPLY e= numericAtom
			    			    {
			    			    	Match(input,MULTIPLY,FOLLOW_MULTIPLY_in_numeric_mult_div1051); 
			    			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1055);
			    			    	e = numericAtom();
			    			    	state._fsp--;

			    			    	// Left-associative, with / and % on the same level as *: "7 /
			    			    	// 2 * 2" is 3 * 2, which is 6.
			    			    	value *= e;
			    			    	DebugInfo( "num mdm " + value + " (" + v + " * " + e + ")" );
			    			    
			    			    }
			    			    break;
			    			case 2 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:228:5: DIVIDE e= numericAtom
			    			    {
			    			    	Match(input,DIVIDE,FOLLOW_DIVIDE_in_numeric_mult_div1064); 
			    			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1068);
			    			    	e = numericAtom();
			    			    	state._fsp--;

			    			    	// Integer division truncates toward zero, so "7 / 2" is 3. A
			    			    	// zero divisor throws DivideByZeroException, which is not a
			    			    	// RecognitionException and so escapes every rule handler.
			    			    	value /= e;
			    			    	DebugInfo( "num mdm " + value + " (" + v + " / " + e + ")" );
			    			    
			    			    }
			    			    break;
			    			case 3 :
			    			    // DriveSupport\ServiceParamItemAntlr.g:229:5: MODULUS e= numericAtom
			    			    {
			    			    	Match(input,MODULUS,FOLLOW_MODULUS_in_numeric_mult_div1077); 
			    			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1081);
			    			    	e = numericAtom();
			    			    	state._fsp--;

			    			    	// The remainder takes the sign of the left operand; "7 % 3" is
			    			    	// 1. A zero divisor throws just as for /.
			    			    	value %= e;
			    			    	DebugInfo( "num mdm " + value + " (" + v + " %% " + e + ")" );
			    			    
			    			    }
			    			    break;
			    		
			    			default:
			    			    goto loop21;
			    	    }
			    	} while (true);

			    	loop21:
			    		;	// Stops C# compiler whinging that label 'loop21' has no statements


			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "numeric_mult_div"



		// $ANTLR start "numericAtom"
		// numericAtom returns [int value] : ( INT | HEX | driveCode | STRING );
		public int numericAtom()
		{
			int value = 0;
	        
	        IToken iv=null;
	        IToken hv=null;
	        IToken str=null;
	        int driveCode10 = 0;
	        

			

			try 
			{
			    // The next token selects one of four atoms. A token such as '(' reaches the
			    // default branch, raising a NoViableAltException that is caught, and the value
			    // stays 0.
			    int alt22 = 4;
			    switch ( input.LA(1) ) 
			    {
			    case INT:
			    	{
			        alt22 = 1;
			        }
			        break;
			    case HEX:
			    	{
			        alt22 = 2;
			        }
			        break;
			    case 38:
			    	{
			        alt22 = 3;
			        }
			        break;
			    case STRING:
			    	{
			        alt22 = 4;
			        }
			        break;
			    	default:
			    	    NoViableAltException nvae_d22s0 =
			    	        new NoViableAltException("", 18, 0, input);
			    
			    	    throw nvae_d22s0;
			    }
			    
			    switch (alt22) 
			    {
			        case 1 :
			            // DriveSupport\ServiceParamItemAntlr.g:235:5: INT
			            {
			            	// Match returns the consumed token, and int.Parse reads its text as a
			            	// decimal number. Text outside the int range throws OverflowException,
			            	// which this rule's handler does not catch.
			            	iv=(IToken)Match(input,INT,FOLLOW_INT_in_numericAtom1117); 
			            		value = ( iv == null ? 0 : int.Parse( iv.Text ) );
			            		DebugInfo( "INT " + ( iv == null ? "" : iv.Text ) );
			            
			            }
			            break;
			        case 2 :
			            // DriveSupport\ServiceParamItemAntlr.g:238:5: HEX
			            {
			            	hv=(IToken)Match(input,HEX,FOLLOW_HEX_in_numericAtom1127); 
			            		// HEX token text is handed to ParseHexValue; null is passed when
			            		// no token came back.
			            		value = DriveSupport.ParseHexValue( (hv != null ? hv.Text : null) );
			            		DebugInfo( "HEX " + ( hv == null ? "" : hv.Text ) );
			            
			            }
			            break;
			        case 3 :
			            // DriveSupport\ServiceParamItemAntlr.g:241:5: driveCode
			            {
			            	PushFollow(FOLLOW_driveCode_in_numericAtom1138);
			            	// 'DRIVE_CODE' is delegated to driveCode, which asks the evaluator.
			            	driveCode10 = driveCode();
			            	state._fsp--;

			            	value = driveCode10;
			            
			            }
			            break;
			        case 4 :
			            // DriveSupport\ServiceParamItemAntlr.g:243:5: STRING
			            {
			            	// A STRING token is consumed but leaves value at 0, so it counts as 0
			            	// in arithmetic and comparisons.
			            	str=(IToken)Match(input,STRING,FOLLOW_STRING_in_numericAtom1150); 
			            	DebugInfo( "UNKNOWN VAL " + ( str == null ? "" : str.Text ) );
			            	DebugInfo( "numeric atom" + value);
			            
			            }
			            break;
			    
			    }
			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "numericAtom"


		// $ANTLR start "driveCode"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:252:0: driveCode returns [int value] : 'DRIVE_CODE' ;
		public int driveCode()
		{
			// Stays 0 if the keyword fails to match.
			int value = 0;
	        
	        

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:253:2: ( 'DRIVE_CODE' )
			    // DriveSupport\ServiceParamItemAntlr.g:254:5: 'DRIVE_CODE'
			    {
			    	// Matches 'DRIVE_CODE' (38). The number comes from evaluator.DriveCode at this
			    	// moment, so two occurrences in one expression read the property twice.
			    	Match(input,38,FOLLOW_38_in_driveCode1186); 
			    	value = evaluator.DriveCode;
			    	DebugInfo( "DRIVE_CODE " + value );
			    
			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "driveCode"


		// $ANTLR start "isKw"
		// D:\\Project\\OTS\\Version Control\\OptiTools Studio - HS\\DriveSupport\\ServiceParamItemAntlr.g:260:0: isKw returns [bool value] : ( 'IS_KW' ) ;
		public bool isKw()
		{
			bool value = false;

			try 
			{
			    // DriveSupport\ServiceParamItemAntlr.g:261:2: ( ( 'IS_KW' ) )
			    // DriveSupport\ServiceParamItemAntlr.g:262:3: ( 'IS_KW' )
			    {
			    	// DriveSupport\ServiceParamItemAntlr.g:262:3: ( 'IS_KW' )
			    	// DriveSupport\ServiceParamItemAntlr.g:263:5: 'IS_KW'
			    	{
			    		// 'IS_KW' (39) carries no value of its own. The boolean comes from
			    		// evaluator.IsKw(), called once per occurrence.
			    		Match(input,39,FOLLOW_39_in_isKw1206); 
			    		value = evaluator.IsKw();
			    	
			    	}

			    
			    }

			}

			catch (RecognitionException re) 
			{
				ReportError(re);
				Recover(input,re);
			}

		    return value;
		}
		// $ANTLR end "isKw"

	

	
	#region DFA

	

	private void InitializeCyclicDFAs()
	{
	}

	#endregion DFA


	#region Follow sets
	/// <summary>
	/// Each BitSet lists token types by bit position, bit n standing for type n, and each field is
	/// named for the rule and element it follows. PushFollow pushes the set for a call site, and
	/// Match receives the set for the next position. The base recognizer consults these sets to
	/// decide where to resynchronise after an error.
	/// </summary>
	public static readonly BitSet FOLLOW_34_in_selective313 = new BitSet(new ulong[]{0x0000000000800000UL});
	public static readonly BitSet FOLLOW_LPAREN_in_selective315 = new BitSet(new ulong[]{0x000000C07C800000UL});
	public static readonly BitSet FOLLOW_expr_in_selective319 = new BitSet(new ulong[]{0x0000000001000000UL});
	public static readonly BitSet FOLLOW_RPAREN_in_selective321 = new BitSet(new ulong[]{0x0000000800000000UL});
	public static readonly BitSet FOLLOW_35_in_selective323 = new BitSet(new ulong[]{0x0000004470000000UL});
	public static readonly BitSet FOLLOW_numeric_or_set_param_in_selective333 = new BitSet(new ulong[]{0x0000000002000000UL});
	public static readonly BitSet FOLLOW_SEMI_in_selective337 = new BitSet(new ulong[]{0x0000005470000000UL});
	public static readonly BitSet FOLLOW_selective_in_selective352 = new BitSet(new ulong[]{0x0000005470000000UL});
	public static readonly BitSet FOLLOW_36_in_selective367 = new BitSet(new ulong[]{0x0000002400000002UL});
	public static readonly BitSet FOLLOW_37_in_selective373 = new BitSet(new ulong[]{0x0000004C70000000UL});
	public static readonly BitSet FOLLOW_35_in_selective378 = new BitSet(new ulong[]{0x0000004470000000UL});
	public static readonly BitSet FOLLOW_numeric_or_set_param_in_selective388 = new BitSet(new ulong[]{0x0000000002000000UL});
	public static readonly BitSet FOLLOW_SEMI_in_selective392 = new BitSet(new ulong[]{0x0000005470000000UL});
	public static readonly BitSet FOLLOW_selective_in_selective408 = new BitSet(new ulong[]{0x0000005470000000UL});
	public static readonly BitSet FOLLOW_36_in_selective418 = new BitSet(new ulong[]{0x0000000400000002UL});
	public static readonly BitSet FOLLOW_selective_in_selective426 = new BitSet(new ulong[]{0x0000000400000002UL});
	/// <summary>
	/// A set that includes the end-of-rule type from tokenNames marks a position where the rule may
	/// end. Recovery then also consults the follow sets of the callers still on the stack.
	/// </summary>
	public static readonly BitSet FOLLOW_numeric_in_numeric_or_set_param470 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_selective_in_processed_value492 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_numeric_or_set_param_in_processed_value505 = new BitSet(new ulong[]{0x0000004070000002UL});
	public static readonly BitSet FOLLOW_numeric_in_int_comparison530 = new BitSet(new ulong[]{0x0000000000007E00UL});
	public static readonly BitSet FOLLOW_EQ_in_int_comparison537 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_in_int_comparison541 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_NEQ_in_int_comparison550 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_in_int_comparison554 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_LT_in_int_comparison563 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_in_int_comparison567 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_GT_in_int_comparison576 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_in_int_comparison580 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_GTE_in_int_comparison589 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_in_int_comparison593 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_LTE_in_int_comparison602 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_in_int_comparison606 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_subExpr_in_expr638 = new BitSet(new ulong[]{0x0000000000000032UL});
	public static readonly BitSet FOLLOW_LOGICAL_OR_in_expr651 = new BitSet(new ulong[]{0x000000C07C800000UL});
	public static readonly BitSet FOLLOW_subExpr_in_expr655 = new BitSet(new ulong[]{0x0000000000000032UL});
	public static readonly BitSet FOLLOW_LOGICAL_AND_in_expr669 = new BitSet(new ulong[]{0x000000C07C800000UL});
	public static readonly BitSet FOLLOW_subExpr_in_expr673 = new BitSet(new ulong[]{0x0000000000000032UL});
	public static readonly BitSet FOLLOW_LPAREN_in_subExpr715 = new BitSet(new ulong[]{0x000000C07C800000UL});
	public static readonly BitSet FOLLOW_expr_in_subExpr719 = new BitSet(new ulong[]{0x0000000001000000UL});
	public static readonly BitSet FOLLOW_RPAREN_in_subExpr721 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_int_comparison_in_subExpr735 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_TRUE_in_subExpr750 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_FALSE_in_subExpr761 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_isKw_in_subExpr776 = new BitSet(new ulong[]{0x0000000000000002UL});
	/// <summary>
	/// The numeric rules are entered from several call sites, so the set pushed at the specific
	/// call, not the rule itself, decides where recovery stops.
	/// </summary>
	public static readonly BitSet FOLLOW_numeric_or_in_numeric800 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_numeric_xor_in_numeric_or822 = new BitSet(new ulong[]{0x0000000000000042UL});
	public static readonly BitSet FOLLOW_BITWISE_OR_in_numeric_or830 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_xor_in_numeric_or834 = new BitSet(new ulong[]{0x0000000000000042UL});
	public static readonly BitSet FOLLOW_numeric_and_in_numeric_xor863 = new BitSet(new ulong[]{0x0000000000000102UL});
	public static readonly BitSet FOLLOW_XOR_in_numeric_xor869 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_and_in_numeric_xor873 = new BitSet(new ulong[]{0x0000000000000102UL});
	public static readonly BitSet FOLLOW_numeric_shift_in_numeric_and900 = new BitSet(new ulong[]{0x0000000000000082UL});
	public static readonly BitSet FOLLOW_BITWISE_AND_in_numeric_and907 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_shift_in_numeric_and911 = new BitSet(new ulong[]{0x0000000000000082UL});
	public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift936 = new BitSet(new ulong[]{0x0000000000600002UL});
	public static readonly BitSet FOLLOW_SHIFT_LEFT_in_numeric_shift942 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift946 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_SHIFT_RIGHT_in_numeric_shift958 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift962 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub992 = new BitSet(new ulong[]{0x0000000000030002UL});
	public static readonly BitSet FOLLOW_ADD_in_numeric_add_sub998 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub1002 = new BitSet(new ulong[]{0x0000000000030002UL});
	public static readonly BitSet FOLLOW_SUBTRACT_in_numeric_add_sub1011 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub1015 = new BitSet(new ulong[]{0x0000000000030002UL});
	public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1045 = new BitSet(new ulong[]{0x00000000001C0002UL});
	public static readonly BitSet FOLLOW_MULTIPLY_in_numeric_mult_div1051 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1055 = new BitSet(new ulong[]{0x00000000001C0002UL});
	public static readonly BitSet FOLLOW_DIVIDE_in_numeric_mult_div1064 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1068 = new BitSet(new ulong[]{0x00000000001C0002UL});
	public static readonly BitSet FOLLOW_MODULUS_in_numeric_mult_div1077 = new BitSet(new ulong[]{0x0000004070000000UL});
	public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1081 = new BitSet(new ulong[]{0x00000000001C0002UL});
	public static readonly BitSet FOLLOW_INT_in_numericAtom1117 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_HEX_in_numericAtom1127 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_driveCode_in_numericAtom1138 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_STRING_in_numericAtom1150 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_38_in_driveCode1186 = new BitSet(new ulong[]{0x0000000000000002UL});
	public static readonly BitSet FOLLOW_39_in_isKw1206 = new BitSet(new ulong[]{0x0000000000000002UL});
	#endregion Follow sets
}
}
