/*
 * Evaluates a small conditional language read from a token stream and returns the selected text.
 * range_selection and unit_selection walk nested if/else blocks, evaluate each condition as it is
 * parsed, and return the text of the PARAM_RANGE or STRING token whose enclosing conditions all
 * held. Conditions go through expr and subExpr, and comparisons through int_comparison, which
 * computes integers through a chain of methods from numeric_or down to numericAtom, one per
 * precedence level. Drive-dependent values come from the IParamEvaluator given to SetEvaluator,
 * which must be set before parsing any text that reaches PARAM_VALUE, DRIVE_CODE or IS_KW. Each
 * rule method catches RecognitionException, reports it, recovers and returns whatever value it had
 * built so far.
 */
namespace  DriveSupport 
{

using Antlr.Runtime;
using IList 		= System.Collections.IList;
using ArrayList 	= System.Collections.ArrayList;

using IDictionary	= System.Collections.IDictionary;
using Hashtable 	= System.Collections.Hashtable;


/// <summary>
/// Recursive-descent parser: each public rule method consumes the tokens of one construct from
/// input and returns its computed value directly, so parsing and evaluation happen in a single pass
/// with no tree built in between.
/// </summary>
public class ParameterRangeAntlrParser : Parser {
    /// <summary>
    /// Token type numbers compared against input.LA results and passed to Match. Each value is also
    /// the index of its display name in tokenNames; the T__ constants are the quoted literals
    /// there, so 36 is 'if', 37 '{', 38 '}', 39 'else', 40 'PARAM_VALUE', 41 ',', 42 ').', 43
    /// 'DRIVE_CODE' and 44 'IS_KW'.
    /// </summary>
    public const int PARAM_STRING_MODIFIER = 33;
    public const int BITWISE_AND = 7;
    public const int LT = 12;
    public const int GTE = 13;
    public const int BITWISE_OR = 6;
    /// <summary>
    /// EOF is -1, so it never collides with an index into tokenNames.
    /// </summary>
    public const int EOF = -1;
    public const int SUBTRACT = 17;
    public const int LTE = 14;
    public const int LOGICAL_AND = 5;
    public const int LPAREN = 23;
    public const int RPAREN = 24;
    public const int MULTIPLY = 18;
    public const int HEX = 31;
    public const int LOGICAL_OR = 4;
    public const int EQ = 9;
    public const int COMMENT = 34;
    public const int DIVIDE = 19;
    public const int PARAM_INT_MODIFIER = 32;
    public const int ADD = 16;
    public const int T__42 = 42;
    public const int T__43 = 43;
    public const int T__40 = 40;
    public const int T__41 = 41;
    public const int XOR = 8;
    public const int T__44 = 44;
    public const int INT = 30;
    public const int SEMI = 25;
    public const int TRUE = 28;
    public const int SHIFT_LEFT = 21;
    public const int WS = 35;
    public const int NEQ = 10;
    public const int SHIFT_RIGHT = 22;
    public const int T__36 = 36;
    public const int T__37 = 37;
    public const int T__38 = 38;
    public const int T__39 = 39;
    public const int MODULUS = 20;
    public const int ASSIGN = 15;
    public const int PARAM_RANGE = 26;
    public const int GT = 11;
    public const int FALSE = 29;
    public const int STRING = 27;

        /// <summary>
        /// Entries 0 to 3 are reserved names; from index 4 on, entry n names token type n. The base
        /// recognizer reads this table through TokenNames when it formats error reports, so its
        /// order must match the constants above.
        /// </summary>
        public static readonly string[] tokenNames = new string[] {
		"<invalid>", "<EOR>", "<DOWN>", "<UP>", "LOGICAL_OR", "LOGICAL_AND", "BITWISE_OR", "BITWISE_AND", "XOR", "EQ", "NEQ", "GT", "LT", "GTE", "LTE", "ASSIGN", "ADD", "SUBTRACT", "MULTIPLY", "DIVIDE", "MODULUS", "SHIFT_LEFT", "SHIFT_RIGHT", "LPAREN", "RPAREN", "SEMI", "PARAM_RANGE", "STRING", "TRUE", "FALSE", "INT", "HEX", "PARAM_INT_MODIFIER", "PARAM_STRING_MODIFIER", "COMMENT", "WS", "'if'", "'{'", "'}'", "'else'", "'PARAM_VALUE'", "','", "').'", "'DRIVE_CODE'", "'IS_KW'"
    };
    /// <summary>
    /// Starts each parser with a fresh RecognizerSharedState, which holds the follow stack and the
    /// error-recovery flags used by every rule method.
    /// </summary>
    public  ParameterRangeAntlrParser( ITokenStream input ) 
    	: this( input, new RecognizerSharedState() ) {
    }
    /// <summary>
    /// Takes a caller-supplied state, so the follow stack and error flags can be shared with
    /// another recognizer; the base Parser keeps the token stream as input.
    /// </summary>
    public  ParameterRangeAntlrParser( ITokenStream input, RecognizerSharedState state ) 
    	: base( input, state ) {
        
        InitializeCyclicDFAs();
        
        
    }
    
    /// <summary>
    /// Supplies the base recognizer with the token display names it uses when it reports errors.
    /// </summary>
    public override string[] TokenNames {
    	get { return ParameterRangeAntlrParser.tokenNames; }
    }
    /// <summary>
    /// Name the base recognizer reports as the source of these rules; nothing is read from it here.
    /// </summary>
    public override string GrammarFileName {
    	get { return "ParameterRangeAntlr.g"; }
    }
    


    /// <summary>
    /// Supplies the values for PARAM_VALUE, DRIVE_CODE and IS_KW. It starts null, so parsing any of
    /// those before SetEvaluator throws NullReferenceException, which the RecognitionException
    /// handlers do not catch.
    /// </summary>
    private IParamEvaluator evaluator;
    
    /// <summary>
    /// Can be called between parses to evaluate the same kind of text against another evaluator;
    /// each atom reads the evaluator at the moment it is parsed, and nothing is cached.
    /// </summary>
    public void SetEvaluator(IParamEvaluator e) {
        evaluator = e;
    }

    /// <summary>
    /// Receives trace text from many rules; it changes neither the results nor the parser state.
    /// </summary>
    private void DebugInfo(string s) {
    }

    // $ANTLR start "range_selection"
    // ParameterRangeAntlr.g:104:1: range_selection[bool ConditionTrue] returns [string val] : ( 'if' '(' e= expr ')' '{' (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && e] ) '}' ( 'else' ( '{' (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && !e] ) '}' |r2= range_selection[ConditionTrue && !e] ) )? |r= PARAM_RANGE );
    public string range_selection(bool ConditionTrue) // throws RecognitionException [1]
    {   

    	// Parses one selection and returns the PARAM_RANGE text it chooses. ConditionTrue carries
    	// the conjunction of all enclosing conditions, so a branch writes val only when
    	// ConditionTrue and its own test agree. Inactive branches are still parsed in full, so the
    	// stream ends up after the whole construct. Example: with ConditionTrue true, 'if (2 > 1)
    	// { R1; } else { R2; }' sets val to R1, and the else side stays inactive because
    	// ConditionTrue && !e is false.
    	string val = default(string);

    	// Token of the PARAM_RANGE matched in the current branch; the if and else paths reuse the
    	// same variable.
    	IToken r = default(IToken);
    	// Result of this if's condition; the else paths test !e, so each if/else pair selects at
    	// most one side.
    	bool e = default(bool);

    	// Value returned by a nested selection; it is copied to val only if the branch that holds
    	// it is active.
    	string r2 = default(string);
    	

        try 
    	{
            // ParameterRangeAntlr.g:107:3: ( 'if' '(' e= expr ')' '{' (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && e] ) '}' ( 'else' ( '{' (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && !e] ) '}' |r2= range_selection[ConditionTrue && !e] ) )? |r= PARAM_RANGE )
            int alt5 = 2;
            // One token of lookahead picks the form: 'if' (36) starts a conditional, PARAM_RANGE
            // is a bare range, and any other token cannot start a selection.
            int LA5_0 = input.LA(1);
            
            if ( (LA5_0 == 36) )
            {
                alt5 = 1;
            }
            else if ( (LA5_0 == PARAM_RANGE) )
            {
                alt5 = 2;
            }
            else 
            {
                // Thrown rather than returned, so the catch block below reports it and
                // resynchronises; the method then returns val as null.
                NoViableAltException nvae_d5s0 =
                    new NoViableAltException("", 5, 0, input);

                throw nvae_d5s0;
            }
            switch (alt5) 
            {
              case 1 :
                  // ParameterRangeAntlr.g:108:5: 'if' '(' e= expr ')' '{' (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && e] ) '}' ( 'else' ( '{' (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && !e] ) '}' |r2= range_selection[ConditionTrue && !e] ) )?
                  {
                  	// The condition is evaluated while it is parsed, even when ConditionTrue is
                  	// already false, so evaluator calls inside it also run for inactive branches.
                  	Match(input,36,FOLLOW_36_in_range_selection310); 
                  	Match(input,LPAREN,FOLLOW_LPAREN_in_range_selection312); 
                  	PushFollow(FOLLOW_expr_in_range_selection316);
                  	e = expr();
                  	// Pops the follow set pushed just before the call; every PushFollow in this
                  	// class is paired with one decrement like this, which keeps the follow stack
                  	// balanced.
                  	state._fsp--;

                  	Match(input,RPAREN,FOLLOW_RPAREN_in_range_selection318); 
                  	Match(input,37,FOLLOW_37_in_range_selection320); 
                  	// ParameterRangeAntlr.g:109:5: (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && e] )
                  	int alt1 = 2;
                  	// Inside '{' the form needs two tokens of lookahead: PARAM_RANGE followed by
                  	// ';' is a direct range, PARAM_RANGE followed by '}' is parsed as a nested
                  	// bare selection, and 'if' is a nested conditional.
                  	int LA1_0 = input.LA(1);
                  	
                  	if ( (LA1_0 == PARAM_RANGE) )
                  	{
                  	    int LA1_1 = input.LA(2);
                  	    
                  	    if ( (LA1_1 == SEMI) )
                  	    {
                  	        alt1 = 1;
                  	    }
                  	    else if ( (LA1_1 == 38) )
                  	    {
                  	        // A range with no ';' before '}' is parsed by the recursive call's
                  	        // bare-range form, so '{ R1 }' is accepted as well as '{ R1; }'.
                  	        alt1 = 2;
                  	    }
                  	    else 
                  	    {
                  	        NoViableAltException nvae_d1s1 =
                  	            new NoViableAltException("", 1, 1, input);

                  	        throw nvae_d1s1;
                  	    }
                  	}
                  	else if ( (LA1_0 == 36) )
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
                  	      // ParameterRangeAntlr.g:110:6: r= PARAM_RANGE ';'
                  	      {
                  	      	r=(IToken)Match(input,PARAM_RANGE,FOLLOW_PARAM_RANGE_in_range_selection330); 
                  	      	Match(input,SEMI,FOLLOW_SEMI_in_range_selection334); 
                  	      	// The range is chosen only when every enclosing condition
                  	      	// (ConditionTrue) and this if's condition hold; otherwise val keeps
                  	      	// its earlier value, which is null on this path.
                  	      	if (ConditionTrue) 
                  	      	{
                  	      	  if( e )
                  	      	  {
                  	      	    val = (r!=null?r.Text:null);
                  	      	    DebugInfo("string_selection - range " + (r!=null?r.Text:null));
                  	      	  }
                  	      	}

                  	      }
                  	      break;
                  	  case 2 :
                  	      // ParameterRangeAntlr.g:118:6: r2= range_selection[ConditionTrue && e]
                  	      {
                  	      	PushFollow(FOLLOW_range_selection_in_range_selection344);
                  	      	// The nested selection receives ConditionTrue && e, so its branches
                  	      	// can be active only when this branch is active too; an inner 'if
                  	      	// (TRUE) { R; }' under a false outer condition returns null.
                  	      	r2 = range_selection(ConditionTrue && e);
                  	      	state._fsp--;

                  	      	// A bare range returned by the recursive call is not gated by its
                  	      	// ConditionTrue, so this check is what keeps an inactive branch from
                  	      	// passing its range upward.
                  	      	if (ConditionTrue) 
                  	      	{
                  	      	  if( e )
                  	      	  {
                  	      	    val = r2;
                  	      	  }
                  	      	}

                  	      }
                  	      break;
                  	
                  	}

                  	// Closing brace of the if block; an 'else' may follow.
                  	Match(input,38,FOLLOW_38_in_range_selection355); 
                  	// ParameterRangeAntlr.g:124:5: ( 'else' ( '{' (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && !e] ) '}' |r2= range_selection[ConditionTrue && !e] ) )?
                  	int alt4 = 2;
                  	// Only 'else' (39) continues; any other token ends the selection and is left
                  	// for the caller.
                  	int LA4_0 = input.LA(1);
                  	
                  	if ( (LA4_0 == 39) )
                  	{
                  	    alt4 = 1;
                  	}
                  	switch (alt4) 
                  	{
                  	    case 1 :
                  	        // ParameterRangeAntlr.g:125:6: 'else' ( '{' (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && !e] ) '}' |r2= range_selection[ConditionTrue && !e] )
                  	        {
                  	        	Match(input,39,FOLLOW_39_in_range_selection360); 
                  	        	int alt3 = 2;
                  	        	// After 'else', '{' opens a block, while 'if' or PARAM_RANGE
                  	        	// continue without braces, which is how 'else if' chains and a
                  	        	// bare else range are parsed.
                  	        	int LA3_0 = input.LA(1);
                  	        	
                  	        	if ( (LA3_0 == 37) )
                  	        	{
                  	        	    alt3 = 1;
                  	        	}
                  	        	else if ( (LA3_0 == PARAM_RANGE || LA3_0 == 36) )
                  	        	{
                  	        	    alt3 = 2;
                  	        	}
                  	        	else 
                  	        	{
                  	        	    NoViableAltException nvae_d3s0 =
                  	        	        new NoViableAltException("", 3, 0, input);

                  	        	    throw nvae_d3s0;
                  	        	}
                  	        	switch (alt3) 
                  	        	{
                  	        	  case 1 :
                  	        	      {
                  	        	      	Match(input,37,FOLLOW_37_in_range_selection366); 
                  	        	      	// ParameterRangeAntlr.g:126:6: (r= PARAM_RANGE ';' |r2= range_selection[ConditionTrue && !e] )
                  	        	      	int alt2 = 2;
                  	        	      	// Same two-token lookahead as the if block: PARAM_RANGE
                  	        	      	// then ';' is direct, and PARAM_RANGE then '}', or a
                  	        	      	// leading 'if', recurses.
                  	        	      	int LA2_0 = input.LA(1);
                  	        	      	
                  	        	      	if ( (LA2_0 == PARAM_RANGE) )
                  	        	      	{
                  	        	      	    int LA2_1 = input.LA(2);
                  	        	      	    
                  	        	      	    if ( (LA2_1 == SEMI) )
                  	        	      	    {
                  	        	      	        alt2 = 1;
                  	        	      	    }
                  	        	      	    else if ( (LA2_1 == 38) )
                  	        	      	    {
                  	        	      	        alt2 = 2;
                  	        	      	    }
                  	        	      	    else 
                  	        	      	    {
                  	        	      	        NoViableAltException nvae_d2s1 =
                  	        	      	            new NoViableAltException("", 2, 1, input);

                  	        	      	        throw nvae_d2s1;
                  	        	      	    }
                  	        	      	}
                  	        	      	else if ( (LA2_0 == 36) )
                  	        	      	{
                  	        	      	    alt2 = 2;
                  	        	      	}
                  	        	      	else 
                  	        	      	{
                  	        	      	    NoViableAltException nvae_d2s0 =
                  	        	      	        new NoViableAltException("", 2, 0, input);

                  	        	      	    throw nvae_d2s0;
                  	        	      	}
                  	        	      	switch (alt2) 
                  	        	      	{
                  	        	      	  case 1 :
                  	        	      	      // ParameterRangeAntlr.g:127:7: r= PARAM_RANGE ';'
                  	        	      	      {
                  	        	      	      	r=(IToken)Match(input,PARAM_RANGE,FOLLOW_PARAM_RANGE_in_range_selection376); 
                  	        	      	      	Match(input,SEMI,FOLLOW_SEMI_in_range_selection380); 
                  	        	      	      	// The else block is active when all enclosing
                  	        	      	      	// conditions held and this if's condition did not;
                  	        	      	      	// with ConditionTrue true and e false, val becomes
                  	        	      	      	// this range.
                  	        	      	      	if (ConditionTrue && !e) 
                  	        	      	      	{
                  	        	      	      	  val = (r!=null?r.Text:null);
                  	        	      	      	  DebugInfo("string_selection - range " + (r!=null?r.Text:null));
                  	        	      	      	}

                  	        	      	      }
                  	        	      	      break;
                  	        	      	  case 2 :
                  	        	      	      // ParameterRangeAntlr.g:136:7: r2= range_selection[ConditionTrue && !e]
                  	        	      	      {
                  	        	      	      	PushFollow(FOLLOW_range_selection_in_range_selection390);
                  	        	      	      	// Passing ConditionTrue && !e makes the nested
                  	        	      	      	// selection's branches active only on the else side
                  	        	      	      	// of this if.
                  	        	      	      	r2 = range_selection(ConditionTrue && !e);
                  	        	      	      	state._fsp--;

                  	        	      	      	if (ConditionTrue && !e) 
                  	        	      	      	{
                  	        	      	      	  val = r2;
                  	        	      	      	}

                  	        	      	      }
                  	        	      	      break;
                  	        	      	
                  	        	      	}

                  	        	      	// Closing brace of the else block; nothing further belongs
                  	        	      	// to this selection.
                  	        	      	Match(input,38,FOLLOW_38_in_range_selection399); 
                  	        	      }
                  	        	      break;
                  	        	  case 2 :
                  	        	      {
                  	        	      	PushFollow(FOLLOW_range_selection_in_range_selection407);
                  	        	      	// Unbraced else: for 'if (a) {R1;} else if (b) {R2;} else
                  	        	      	// {R3;}' this call parses 'if (b) ...' with ConditionTrue
                  	        	      	// && !a, so R2 is chosen only when a is false and b true,
                  	        	      	// and R3 only when both are false.
                  	        	      	r2 = range_selection(ConditionTrue && !e);
                  	        	      	state._fsp--;

                  	        	      	// The nested result is kept only on the active else side;
                  	        	      	// otherwise any bare range it returned is dropped.
                  	        	      	if (ConditionTrue && !e) 
                  	        	      	{
                  	        	      	  val = r2;
                  	        	      	}

                  	        	      }
                  	        	      break;
                  	        	
                  	        	}

                  	        }
                  	        break;
                  	
                  	}


                  }
                  break;
              case 2 :
                  // ParameterRangeAntlr.g:142:5: r= PARAM_RANGE
                  {
                  	// A bare range always sets val, whatever ConditionTrue is. Callers decide
                  	// whether to keep it, and a bare range given at the top level is returned
                  	// unconditionally.
                  	r=(IToken)Match(input,PARAM_RANGE,FOLLOW_PARAM_RANGE_in_range_selection428); 
                  	val = (r!=null?r.Text:null);

                  }
                  break;
            
            }
        }
        catch (RecognitionException re) 
    	{
            // Recognition errors land here, including the NoViableAltException thrown above.
            // Recover skips tokens so the caller can continue, and val is returned as it stood,
            // possibly null.
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "range_selection"


    // $ANTLR start "unit_selection"
    // ParameterRangeAntlr.g:145:1: unit_selection[bool ConditionTrue] returns [string val] : ( 'if' '(' e= expr ')' '{' (r= STRING ';' |r2= unit_selection[ConditionTrue && e] ) '}' ( 'else' ( '{' (r= STRING ';' |r2= unit_selection[ConditionTrue && !e] ) '}' |r2= unit_selection[ConditionTrue && !e] ) )? |r= STRING );
    public string unit_selection(bool ConditionTrue) // throws RecognitionException [1]
    {   

    	// Same structure and branch rules as range_selection, but each branch selects the text of
    	// a STRING token, and nested calls recurse into unit_selection, so a PARAM_RANGE inside is
    	// a syntax error. Example: with ConditionTrue true, 'if (DRIVE_CODE == 5) { S1; } else {
    	// S2; }' returns S1's text when the evaluator's DriveCode is 5 and S2's otherwise.
    	string val = default(string);

    	// STRING token matched in the current branch, shared by the if and else paths.
    	IToken r = default(IToken);
    	// Condition result; the else side uses !e.
    	bool e = default(bool);

    	string r2 = default(string);
    	

        try 
    	{
            // ParameterRangeAntlr.g:147:3: ( 'if' '(' e= expr ')' '{' (r= STRING ';' |r2= unit_selection[ConditionTrue && e] ) '}' ( 'else' ( '{' (r= STRING ';' |r2= unit_selection[ConditionTrue && !e] ) '}' |r2= unit_selection[ConditionTrue && !e] ) )? |r= STRING )
            int alt11 = 2;
            // A leading STRING is a bare unit; 'if' (36) opens a conditional; anything else is
            // reported through the catch block.
            int LA11_0 = input.LA(1);
            
            if ( (LA11_0 == 36) )
            {
                alt11 = 1;
            }
            else if ( (LA11_0 == STRING) )
            {
                alt11 = 2;
            }
            else 
            {
                NoViableAltException nvae_d11s0 =
                    new NoViableAltException("", 10, 0, input);

                throw nvae_d11s0;
            }
            switch (alt11) 
            {
              case 1 :
                  // ParameterRangeAntlr.g:148:5: 'if' '(' e= expr ')' '{' (r= STRING ';' |r2= unit_selection[ConditionTrue && e] ) '}' ( 'else' ( '{' (r= STRING ';' |r2= unit_selection[ConditionTrue && !e] ) '}' |r2= unit_selection[ConditionTrue && !e] ) )?
                  {
                  	Match(input,36,FOLLOW_36_in_unit_selection453); 
                  	Match(input,LPAREN,FOLLOW_LPAREN_in_unit_selection455); 
                  	PushFollow(FOLLOW_expr_in_unit_selection459);
                  	// Evaluated even when ConditionTrue is false, so evaluator calls in the
                  	// condition always run.
                  	e = expr();
                  	state._fsp--;

                  	Match(input,RPAREN,FOLLOW_RPAREN_in_unit_selection461); 
                  	Match(input,37,FOLLOW_37_in_unit_selection463); 
                  	// ParameterRangeAntlr.g:149:5: (r= STRING ';' |r2= unit_selection[ConditionTrue && e] )
                  	int alt6 = 2;
                  	// STRING then ';' selects directly; STRING then '}', or a leading 'if', is
                  	// parsed by a nested unit_selection, so '{ S1 }' is also accepted.
                  	int LA6_0 = input.LA(1);
                  	
                  	if ( (LA6_0 == STRING) )
                  	{
                  	    int LA6_1 = input.LA(2);
                  	    
                  	    if ( (LA6_1 == SEMI) )
                  	    {
                  	        alt6 = 1;
                  	    }
                  	    else if ( (LA6_1 == 38) )
                  	    {
                  	        alt6 = 2;
                  	    }
                  	    else 
                  	    {
                  	        NoViableAltException nvae_d6s1 =
                  	            new NoViableAltException("", 6, 1, input);

                  	        throw nvae_d6s1;
                  	    }
                  	}
                  	else if ( (LA6_0 == 36) )
                  	{
                  	    alt6 = 2;
                  	}
                  	else 
                  	{
                  	    NoViableAltException nvae_d6s0 =
                  	        new NoViableAltException("", 6, 0, input);

                  	    throw nvae_d6s0;
                  	}
                  	switch (alt6) 
                  	{
                  	  case 1 :
                  	      // ParameterRangeAntlr.g:150:6: r= STRING ';'
                  	      {
                  	      	r=(IToken)Match(input,STRING,FOLLOW_STRING_in_unit_selection473); 
                  	      	Match(input,SEMI,FOLLOW_SEMI_in_unit_selection477); 
                  	      	// Chosen only when the enclosing conditions and this condition both
                  	      	// hold; otherwise val stays null on this path.
                  	      	if (ConditionTrue) 
                  	      	{
                  	      	  if( e )
                  	      	  {
                  	      	    val = (r!=null?r.Text:null);
                  	      	    DebugInfo("string_selection - unit " + (r!=null?r.Text:null));
                  	      	  }
                  	      	}

                  	      }
                  	      break;
                  	  case 2 :
                  	      // ParameterRangeAntlr.g:158:6: r2= unit_selection[ConditionTrue && e]
                  	      {
                  	      	PushFollow(FOLLOW_unit_selection_in_unit_selection487);
                  	      	// The nested selection receives ConditionTrue && e, so it can be
                  	      	// active only inside an active branch.
                  	      	r2 = unit_selection(ConditionTrue && e);
                  	      	state._fsp--;

                  	      	// Needed because a bare STRING returned by the recursive call is not
                  	      	// gated there.
                  	      	if (ConditionTrue) 
                  	      	{
                  	      	  if( e )
                  	      	  {
                  	      	    val = r2;
                  	      	  }
                  	      	}

                  	      }
                  	      break;
                  	
                  	}

                  	// Closing brace of the if block; an optional 'else' may follow.
                  	Match(input,38,FOLLOW_38_in_unit_selection498); 
                  	// ParameterRangeAntlr.g:164:5: ( 'else' ( '{' (r= STRING ';' |r2= unit_selection[ConditionTrue && !e] ) '}' |r2= unit_selection[ConditionTrue && !e] ) )?
                  	int alt9 = 2;
                  	int LA9_0 = input.LA(1);
                  	
                  	// Any token other than 'else' ends the selection and stays in the stream for
                  	// the caller.
                  	if ( (LA9_0 == 39) )
                  	{
                  	    alt9 = 1;
                  	}
                  	switch (alt9) 
                  	{
                  	    case 1 :
                  	        // ParameterRangeAntlr.g:165:6: 'else' ( '{' (r= STRING ';' |r2= unit_selection[ConditionTrue && !e] ) '}' |r2= unit_selection[ConditionTrue && !e] )
                  	        {
                  	        	Match(input,39,FOLLOW_39_in_unit_selection503); 
                  	        	int alt8 = 2;
                  	        	int LA8_0 = input.LA(1);
                  	        	
                  	        	// '{' opens an else block; 'if' or STRING without braces continue
                  	        	// as an else-if chain or a bare unit.
                  	        	if ( (LA8_0 == 37) )
                  	        	{
                  	        	    alt8 = 1;
                  	        	}
                  	        	else if ( (LA8_0 == STRING || LA8_0 == 36) )
                  	        	{
                  	        	    alt8 = 2;
                  	        	}
                  	        	else 
                  	        	{
                  	        	    NoViableAltException nvae_d8s0 =
                  	        	        new NoViableAltException("", 8, 0, input);

                  	        	    throw nvae_d8s0;
                  	        	}
                  	        	switch (alt8) 
                  	        	{
                  	        	  case 1 :
                  	        	      {
                  	        	      	Match(input,37,FOLLOW_37_in_unit_selection509); 
                  	        	      	// ParameterRangeAntlr.g:166:6: (r= STRING ';' |r2= unit_selection[ConditionTrue && !e] )
                  	        	      	int alt7 = 2;
                  	        	      	int LA7_0 = input.LA(1);
                  	        	      	
                  	        	      	// Same two-token decision as inside the if block.
                  	        	      	if ( (LA7_0 == STRING) )
                  	        	      	{
                  	        	      	    int LA7_1 = input.LA(2);
                  	        	      	    
                  	        	      	    if ( (LA7_1 == SEMI) )
                  	        	      	    {
                  	        	      	        alt7 = 1;
                  	        	      	    }
                  	        	      	    else if ( (LA7_1 == 38) )
                  	        	      	    {
                  	        	      	        alt7 = 2;
                  	        	      	    }
                  	        	      	    else 
                  	        	      	    {
                  	        	      	        NoViableAltException nvae_d7s1 =
                  	        	      	            new NoViableAltException("", 7, 1, input);

                  	        	      	        throw nvae_d7s1;
                  	        	      	    }
                  	        	      	}
                  	        	      	else if ( (LA7_0 == 36) )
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
                  	        	      	      // ParameterRangeAntlr.g:167:7: r= STRING ';'
                  	        	      	      {
                  	        	      	      	r=(IToken)Match(input,STRING,FOLLOW_STRING_in_unit_selection519); 
                  	        	      	      	Match(input,SEMI,FOLLOW_SEMI_in_unit_selection523); 
                  	        	      	      	// Active only when the enclosing conditions held and
                  	        	      	      	// this if's condition did not.
                  	        	      	      	if (ConditionTrue && !e) 
                  	        	      	      	{
                  	        	      	      	  val = (r!=null?r.Text:null);
                  	        	      	      	  DebugInfo("string_selection - unit " + (r!=null?r.Text:null));
                  	        	      	      	}

                  	        	      	      }
                  	        	      	      break;
                  	        	      	  case 2 :
                  	        	      	      // ParameterRangeAntlr.g:176:7: r2= unit_selection[ConditionTrue && !e]
                  	        	      	      {
                  	        	      	      	PushFollow(FOLLOW_unit_selection_in_unit_selection533);
                  	        	      	      	r2 = unit_selection(ConditionTrue && !e);
                  	        	      	      	state._fsp--;

                  	        	      	      	if (ConditionTrue && !e) 
                  	        	      	      	{
                  	        	      	      	  val = r2;
                  	        	      	      	}

                  	        	      	      }
                  	        	      	      break;
                  	        	      	
                  	        	      	}

                  	        	      	Match(input,38,FOLLOW_38_in_unit_selection542); 
                  	        	      }
                  	        	      break;
                  	        	  case 2 :
                  	        	      {
                  	        	      	PushFollow(FOLLOW_unit_selection_in_unit_selection550);
                  	        	      	// Unbraced else: the nested call parses an else-if chain
                  	        	      	// or a bare STRING with ConditionTrue && !e, so later
                  	        	      	// links of the chain are considered only while all earlier
                  	        	      	// conditions were false.
                  	        	      	r2 = unit_selection(ConditionTrue && !e);
                  	        	      	state._fsp--;

                  	        	      	if (ConditionTrue && !e) 
                  	        	      	{
                  	        	      	  val = r2;
                  	        	      	}

                  	        	      }
                  	        	      break;
                  	        	
                  	        	}

                  	        }
                  	        break;
                  	
                  	}


                  }
                  break;
              case 2 :
                  // ParameterRangeAntlr.g:182:5: r= STRING
                  {
                  	// A bare STRING always sets val; the caller's ConditionTrue check decides
                  	// whether it is used.
                  	r=(IToken)Match(input,STRING,FOLLOW_STRING_in_unit_selection571); 
                  	val = (r!=null?r.Text:null);

                  }
                  break;
            
            }
        }
        catch (RecognitionException re) 
    	{
            // Recovers from the recognition error and returns val as built so far, possibly null.
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "unit_selection"


    // $ANTLR start "int_comparison"
    // ParameterRangeAntlr.g:185:1: int_comparison returns [bool b] : ln= numeric ( EQ rn= numeric | NEQ rn= numeric | LT rn= numeric | GT rn= numeric | GTE rn= numeric | LTE rn= numeric);
    public bool int_comparison() // throws RecognitionException [1]
    {   

    	// Evaluates 'numeric op numeric' with exactly one of ==, !=, <, >, >= or <= and returns
    	// the result. There is no chaining: in '1 < 2 < 3' only '1 < 2' belongs to this
    	// comparison, and the second '<' is left for the caller. Example: '3 + 1 >= 4' gives ln 4,
    	// rn 4 and b true.
    	bool b = default(bool);

    	int ln = default(int);
    	int rn = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:186:3: (ln= numeric ( EQ rn= numeric | NEQ rn= numeric | LT rn= numeric | GT rn= numeric | GTE rn= numeric | LTE rn= numeric))
            // ParameterRangeAntlr.g:187:5: ln= numeric ( EQ rn= numeric | NEQ rn= numeric | LT rn= numeric | GT rn= numeric | GTE rn= numeric | LTE rn= numeric)
            {
            	PushFollow(FOLLOW_numeric_in_int_comparison595);
            	// The left side is evaluated before the operator is checked, so its evaluator
            	// calls run even if no valid operator follows.
            	ln = numeric();
            	state._fsp--;

            	// ParameterRangeAntlr.g:188:5: ( EQ rn= numeric | NEQ rn= numeric | LT rn= numeric | GT rn= numeric | GTE rn= numeric | LTE rn= numeric)
            	int alt12 = 6;
            	// A token other than the six operators means the left integer stood alone, which
            	// is a syntax error; a condition operand needs a comparison, TRUE, FALSE, IS_KW or
            	// a parenthesised expression.
            	switch ( input.LA(1) ) 
            	{
            	case EQ:
            		{
            	    alt12 = 1;
            	    }
            	    break;
            	case NEQ:
            		{
            	    alt12 = 2;
            	    }
            	    break;
            	case LT:
            		{
            	    alt12 = 3;
            	    }
            	    break;
            	case GT:
            		{
            	    alt12 = 4;
            	    }
            	    break;
            	case GTE:
            		{
            	    alt12 = 5;
            	    }
            	    break;
            	case LTE:
            		{
            	    alt12 = 6;
            	    }
            	    break;
            		default:
            		    NoViableAltException nvae_d12s0 =
            		        new NoViableAltException("", 11, 0, input);

            		    throw nvae_d12s0;
            	}

            	switch (alt12) 
            	{
            	  case 1 :
            	      // ParameterRangeAntlr.g:189:6: EQ rn= numeric
            	      {
            	      	Match(input,EQ,FOLLOW_EQ_in_int_comparison602); 
            	      	PushFollow(FOLLOW_numeric_in_int_comparison606);
            	      	rn = numeric();
            	      	state._fsp--;

            	      	// Both sides are signed ints, so a value that wrapped past int.MaxValue in
            	      	// arithmetic compares as negative.
            	      	b = ln == rn; DebugInfo("EQ " + ln + " " + rn);
            	      }
            	      break;
            	  case 2 :
            	      // ParameterRangeAntlr.g:190:6: NEQ rn= numeric
            	      {
            	      	Match(input,NEQ,FOLLOW_NEQ_in_int_comparison615); 
            	      	PushFollow(FOLLOW_numeric_in_int_comparison619);
            	      	rn = numeric();
            	      	state._fsp--;

            	      	b = ln != rn; DebugInfo("NEQ " + ln + " " + rn);
            	      }
            	      break;
            	  case 3 :
            	      // ParameterRangeAntlr.g:191:6: LT rn= numeric
            	      {
            	      	Match(input,LT,FOLLOW_LT_in_int_comparison628); 
            	      	PushFollow(FOLLOW_numeric_in_int_comparison632);
            	      	rn = numeric();
            	      	state._fsp--;

            	      	b = ln < rn; DebugInfo("LT " + ln + " " + rn);
            	      }
            	      break;
            	  case 4 :
            	      // ParameterRangeAntlr.g:192:6: GT rn= numeric
            	      {
            	      	Match(input,GT,FOLLOW_GT_in_int_comparison641); 
            	      	PushFollow(FOLLOW_numeric_in_int_comparison645);
            	      	rn = numeric();
            	      	state._fsp--;

            	      	b = ln > rn; DebugInfo("GT " + ln + " " + rn);
            	      }
            	      break;
            	  case 5 :
            	      // ParameterRangeAntlr.g:193:6: GTE rn= numeric
            	      {
            	      	Match(input,GTE,FOLLOW_GTE_in_int_comparison654); 
            	      	PushFollow(FOLLOW_numeric_in_int_comparison658);
            	      	rn = numeric();
            	      	state._fsp--;

            	      	b = ln >= rn; DebugInfo("GTE " + ln + " " + rn);
            	      }
            	      break;
            	  case 6 :
            	      // ParameterRangeAntlr.g:194:6: LTE rn= numeric
            	      {
            	      	Match(input,LTE,FOLLOW_LTE_in_int_comparison667); 
            	      	PushFollow(FOLLOW_numeric_in_int_comparison671);
            	      	rn = numeric();
            	      	state._fsp--;

            	      	b = ln <= rn; DebugInfo("LTE " + ln + " " + rn);
            	      }
            	      break;
            	
            	}


            }

        }
        catch (RecognitionException re) 
    	{
            // Recognition errors, including a missing operator, are reported and recovered from
            // here.
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        // b is false after a recovered error, so a broken comparison reads as false in the
        // enclosing condition.
        return b;
    }
    // $ANTLR end "int_comparison"


    // $ANTLR start "expr"
    // ParameterRangeAntlr.g:196:1: expr returns [bool val] : l= subExpr ( LOGICAL_OR r= subExpr | LOGICAL_AND r= subExpr )* ;
    public bool expr() // throws RecognitionException [1]
    {   
        // Combines subExpr results strictly left to right, with no precedence between || and &&
        // and no short-circuiting, so every operand is parsed and evaluated. Example: 'TRUE ||
        // FALSE && FALSE' starts at true, then true | false is true, then true & false is false.
        bool val = default(bool);

    	bool l = default(bool);
    	bool r = default(bool);

        try 
    	{
            // ParameterRangeAntlr.g:198:3: (l= subExpr ( LOGICAL_OR r= subExpr | LOGICAL_AND r= subExpr )* )
            // ParameterRangeAntlr.g:199:5: l= subExpr ( LOGICAL_OR r= subExpr | LOGICAL_AND r= subExpr )*
            {
            	PushFollow(FOLLOW_subExpr_in_expr703);
            	l = subExpr();
            	state._fsp--;

            	// The first operand seeds the running value that the loop folds further operands
            	// into.
            	val = l;
            	// ParameterRangeAntlr.g:201:5: ( LOGICAL_OR r= subExpr | LOGICAL_AND r= subExpr )*
            	bool loop13 = true;
            	do 
            	{
            	    int alt13 = 3;
            	    // A token that is neither operator ends the list and is left for the caller,
            	    // normally the ')' of an if or of a group.
            	    int LA13_0 = input.LA(1);
            	    
            	    if ( (LA13_0 == LOGICAL_OR) )
            	    {
            	        alt13 = 1;
            	    }
            	    else if ( (LA13_0 == LOGICAL_AND) )
            	    {
            	        alt13 = 2;
            	    }
            	    
            
            	    switch (alt13) 
            		{
            			case 1 :
            			    // ParameterRangeAntlr.g:201:7: LOGICAL_OR r= subExpr
            			    {
            			    	Match(input,LOGICAL_OR,FOLLOW_LOGICAL_OR_in_expr716); 
            			    	PushFollow(FOLLOW_subExpr_in_expr720);
            			    	r = subExpr();
            			    	state._fsp--;

            			    	// |= on bools evaluates both sides; the right subExpr has already
            			    	// been parsed anyway and may have called the evaluator.
            			    	val |= r;
            			    }
            			    break;
            			case 2 :
            			    // ParameterRangeAntlr.g:202:7: LOGICAL_AND r= subExpr
            			    {
            			    	Match(input,LOGICAL_AND,FOLLOW_LOGICAL_AND_in_expr734); 
            			    	PushFollow(FOLLOW_subExpr_in_expr738);
            			    	r = subExpr();
            			    	state._fsp--;

            			    	// As with |=, a false val does not skip the right operand; it was
            			    	// parsed and evaluated above.
            			    	val &= r;
            			    }
            			    break;
            	
            			default:
            			    loop13 = false;
            			    break;
            	    }
            	} while (loop13);


            }

        }
        catch (RecognitionException re) 
    	{
            // After a recovered error, val holds the operands folded so far, or false if the first
            // one failed.
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "expr"


    // $ANTLR start "subExpr"
    // ParameterRangeAntlr.g:207:1: subExpr returns [bool b] : ( LPAREN l= expr RPAREN | i= int_comparison | TRUE | FALSE | isK= isKw );
    public bool subExpr() // throws RecognitionException [1]
    {   

    	// Evaluates one operand of expr: a parenthesised expr, an integer comparison, a TRUE or
    	// FALSE literal, or IS_KW.
    	bool b = default(bool);

    	bool l = default(bool);
    	bool i = default(bool);
    	bool isK = default(bool);

        try 
    	{
            // ParameterRangeAntlr.g:208:3: ( LPAREN l= expr RPAREN | i= int_comparison | TRUE | FALSE | isK= isKw )
            int alt14 = 5;
            // The first token decides. '(' always opens a boolean group, so arithmetic cannot be
            // parenthesised inside a comparison; STRING, INT, HEX, 'PARAM_VALUE' (40) and
            // 'DRIVE_CODE' (43) start an integer comparison; 'IS_KW' (44) asks the evaluator.
            switch ( input.LA(1) ) 
            {
            case LPAREN:
            	{
                alt14 = 1;
                }
                break;
            case STRING:
            case INT:
            case HEX:
            case 40:
            case 43:
            	{
                alt14 = 2;
                }
                break;
            case TRUE:
            	{
                alt14 = 3;
                }
                break;
            case FALSE:
            	{
                alt14 = 4;
                }
                break;
            case 44:
            	{
                alt14 = 5;
                }
                break;
            	default:
            	    NoViableAltException nvae_d14s0 =
            	        new NoViableAltException("", 13, 0, input);

            	    throw nvae_d14s0;
            }

            switch (alt14) 
            {
              case 1 :
                  // ParameterRangeAntlr.g:209:5: LPAREN l= expr RPAREN
                  {
                  	Match(input,LPAREN,FOLLOW_LPAREN_in_subExpr780); 
                  	PushFollow(FOLLOW_expr_in_subExpr784);
                  	// Recursion into expr lets parentheses change the left-to-right order: 'FALSE
                  	// && (FALSE || TRUE)' gives false, while 'FALSE && FALSE || TRUE' gives true.
                  	l = expr();
                  	state._fsp--;

                  	Match(input,RPAREN,FOLLOW_RPAREN_in_subExpr786); 
                  	b = l;
                  }
                  break;
              case 2 :
                  // ParameterRangeAntlr.g:211:5: i= int_comparison
                  {
                  	PushFollow(FOLLOW_int_comparison_in_subExpr800);
                  	i = int_comparison();
                  	state._fsp--;

                  	// The comparison's result is this operand's value.
                  	b = i; DebugInfo("int comp " + i);
                  }
                  break;
              case 3 :
                  // ParameterRangeAntlr.g:212:5: TRUE
                  {
                  	Match(input,TRUE,FOLLOW_TRUE_in_subExpr815); 
                  	b = true;
                  }
                  break;
              case 4 :
                  // ParameterRangeAntlr.g:213:5: FALSE
                  {
                  	Match(input,FALSE,FOLLOW_FALSE_in_subExpr826); 
                  	b = false;
                  }
                  break;
              case 5 :
                  // ParameterRangeAntlr.g:214:5: isK= isKw
                  {
                  	PushFollow(FOLLOW_isKw_in_subExpr841);
                  	// The evaluator's answer is this operand's value; it is asked each time IS_KW
                  	// appears.
                  	isK = isKw();
                  	state._fsp--;

                  	b = isK; DebugInfo("is kW "+isK);
                  }
                  break;
            
            }
        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        // b stays false after a recovered error.
        return b;
    }
    // $ANTLR end "subExpr"


    // $ANTLR start "numeric"
    // ParameterRangeAntlr.g:216:1: numeric returns [int val] : no= numeric_or ;
    public int numeric() // throws RecognitionException [1]
    {   
        // Entry point for integer expressions used by int_comparison; it delegates to numeric_or,
        // the lowest precedence level. Precedence from lowest to highest is |, then ^, then &,
        // then one shift, then + and -, then *, / and %, then atoms.
        int val = default(int);

    	int no = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:217:3: (no= numeric_or )
            // ParameterRangeAntlr.g:217:5: no= numeric_or
            {
            	PushFollow(FOLLOW_numeric_or_in_numeric864);
            	no = numeric_or();
            	state._fsp--;

            	val = no;
            	DebugInfo("numeric "+no);
            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "numeric"


    // $ANTLR start "numeric_or"
    // ParameterRangeAntlr.g:219:1: numeric_or returns [int val] : n= numeric_xor ( BITWISE_OR r= numeric_xor )* ;
    public int numeric_or() // throws RecognitionException [1]
    {   
        // Folds BITWISE_OR over numeric_xor operands, so ^ binds tighter: '4 | 2 ^ 3' is 4 | (2 ^
        // 3) = 4 | 1 = 5.
        int val = default(int);

    	int n = default(int);
    	int r = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:221:3: (n= numeric_xor ( BITWISE_OR r= numeric_xor )* )
            // ParameterRangeAntlr.g:221:5: n= numeric_xor ( BITWISE_OR r= numeric_xor )*
            {
            	PushFollow(FOLLOW_numeric_xor_in_numeric_or886);
            	n = numeric_xor();
            	state._fsp--;

            	val = n;
            	// ParameterRangeAntlr.g:221:19: ( BITWISE_OR r= numeric_xor )*
            	bool loop15 = true;
            	do 
            	{
            	    int alt15 = 2;
            	    // Only BITWISE_OR continues the loop; any other token ends this level and is
            	    // left for the caller.
            	    int LA15_0 = input.LA(1);
            	    
            	    if ( (LA15_0 == BITWISE_OR) )
            	    {
            	        alt15 = 1;
            	    }
            	    
            
            	    switch (alt15) 
            		{
            			case 1 :
            			    // ParameterRangeAntlr.g:222:6: BITWISE_OR r= numeric_xor
            			    {
            			    	Match(input,BITWISE_OR,FOLLOW_BITWISE_OR_in_numeric_or894); 
            			    	PushFollow(FOLLOW_numeric_xor_in_numeric_or898);
            			    	r = numeric_xor();
            			    	state._fsp--;

            			    	// val accumulates while n keeps only the first operand: '1 | 2 |
            			    	// 4' gives 3, then 7.
            			    	val |= r; DebugInfo("num or " + val + " (" + n + " | " + r + ")");
            			    }
            			    break;
            	
            			default:
            			    loop15 = false;
            			    break;
            	    }
            	} while (loop15);


            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "numeric_or"


    // $ANTLR start "numeric_xor"
    // ParameterRangeAntlr.g:224:1: numeric_xor returns [int val] : n= numeric_and ( XOR r= numeric_and )* ;
    public int numeric_xor() // throws RecognitionException [1]
    {   
        // Folds XOR over numeric_and operands, so & binds tighter: '6 ^ 3 & 1' is 6 ^ (3 & 1) = 6
        // ^ 1 = 7.
        int val = default(int);

    	int n = default(int);
    	int r = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:226:3: (n= numeric_and ( XOR r= numeric_and )* )
            // ParameterRangeAntlr.g:226:5: n= numeric_and ( XOR r= numeric_and )*
            {
            	PushFollow(FOLLOW_numeric_and_in_numeric_xor927);
            	n = numeric_and();
            	state._fsp--;

            	val = n;
            	// ParameterRangeAntlr.g:226:20: ( XOR r= numeric_and )*
            	bool loop16 = true;
            	do 
            	{
            	    int alt16 = 2;
            	    int LA16_0 = input.LA(1);
            	    
            	    if ( (LA16_0 == XOR) )
            	    {
            	        alt16 = 1;
            	    }
            	    
            
            	    switch (alt16) 
            		{
            			case 1 :
            			    // ParameterRangeAntlr.g:227:6: XOR r= numeric_and
            			    {
            			    	Match(input,XOR,FOLLOW_XOR_in_numeric_xor933); 
            			    	PushFollow(FOLLOW_numeric_and_in_numeric_xor937);
            			    	r = numeric_and();
            			    	state._fsp--;

            			    	// Left to right accumulation: '1 ^ 3 ^ 1' gives 2, then 3.
            			    	val ^= r; DebugInfo("num xor " + val + " (" + n + " ^ " + r + ")");
            			    }
            			    break;
            	
            			default:
            			    loop16 = false;
            			    break;
            	    }
            	} while (loop16);


            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "numeric_xor"


    // $ANTLR start "numeric_and"
    // ParameterRangeAntlr.g:229:1: numeric_and returns [int val] : n= numeric_shift ( BITWISE_AND r= numeric_shift )* ;
    public int numeric_and() // throws RecognitionException [1]
    {   
        // Folds BITWISE_AND over shift operands, so shifts bind tighter: '12 & 1 << 3' is 12 & 8 =
        // 8.
        int val = default(int);

    	int n = default(int);
    	int r = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:231:3: (n= numeric_shift ( BITWISE_AND r= numeric_shift )* )
            // ParameterRangeAntlr.g:231:5: n= numeric_shift ( BITWISE_AND r= numeric_shift )*
            {
            	PushFollow(FOLLOW_numeric_shift_in_numeric_and964);
            	n = numeric_shift();
            	state._fsp--;

            	val = n; DebugInfo("num and " + val);
            	// ParameterRangeAntlr.g:231:48: ( BITWISE_AND r= numeric_shift )*
            	bool loop17 = true;
            	do 
            	{
            	    int alt17 = 2;
            	    int LA17_0 = input.LA(1);
            	    
            	    if ( (LA17_0 == BITWISE_AND) )
            	    {
            	        alt17 = 1;
            	    }
            	    
            
            	    switch (alt17) 
            		{
            			case 1 :
            			    // ParameterRangeAntlr.g:232:6: BITWISE_AND r= numeric_shift
            			    {
            			    	Match(input,BITWISE_AND,FOLLOW_BITWISE_AND_in_numeric_and971); 
            			    	PushFollow(FOLLOW_numeric_shift_in_numeric_and975);
            			    	r = numeric_shift();
            			    	state._fsp--;

            			    	// Accumulates left to right: '15 & 6 & 3' gives 6, then 2.
            			    	val &= r; DebugInfo("num and " + val + " (" + n + " & " + r + ")");
            			    }
            			    break;
            	
            			default:
            			    loop17 = false;
            			    break;
            	    }
            	} while (loop17);


            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "numeric_and"


    // $ANTLR start "numeric_shift"
    // ParameterRangeAntlr.g:235:1: numeric_shift returns [int val] : n= numeric_add_sub ( ( SHIFT_LEFT r= numeric_add_sub ) | ( SHIFT_RIGHT r= numeric_add_sub ) )? ;
    public int numeric_shift() // throws RecognitionException [1]
    {   
        // Applies at most one shift to its add_sub operand. The optional part is not a loop, so in
        // '1 << 2 << 3' the second '<<' is left unconsumed and becomes a syntax error for the
        // caller. Shift counts come from add_sub, so '1 << 1 + 2' is 1 << 3 = 8.
        int val = default(int);

    	int n = default(int);
    	int r = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:237:3: (n= numeric_add_sub ( ( SHIFT_LEFT r= numeric_add_sub ) | ( SHIFT_RIGHT r= numeric_add_sub ) )? )
            // ParameterRangeAntlr.g:237:5: n= numeric_add_sub ( ( SHIFT_LEFT r= numeric_add_sub ) | ( SHIFT_RIGHT r= numeric_add_sub ) )?
            {
            	PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift1000);
            	n = numeric_add_sub();
            	state._fsp--;

            	val = n;
            	// ParameterRangeAntlr.g:237:21: ( ( SHIFT_LEFT r= numeric_add_sub ) | ( SHIFT_RIGHT r= numeric_add_sub ) )?
            	int alt18 = 3;
            	// Without a shift operator alt18 stays 3, no case matches, and val is just the
            	// add_sub value.
            	int LA18_0 = input.LA(1);
            	
            	if ( (LA18_0 == SHIFT_LEFT) )
            	{
            	    alt18 = 1;
            	}
            	else if ( (LA18_0 == SHIFT_RIGHT) )
            	{
            	    alt18 = 2;
            	}
            	switch (alt18) 
            	{
            	    case 1 :
            	        // ParameterRangeAntlr.g:237:22: ( SHIFT_LEFT r= numeric_add_sub )
            	        {
            	        	// ParameterRangeAntlr.g:237:22: ( SHIFT_LEFT r= numeric_add_sub )
            	        	// ParameterRangeAntlr.g:237:23: SHIFT_LEFT r= numeric_add_sub
            	        	{
            	        		Match(input,SHIFT_LEFT,FOLLOW_SHIFT_LEFT_in_numeric_shift1006); 
            	        		PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift1010);
            	        		r = numeric_add_sub();
            	        		state._fsp--;

            	        		// C# masks an int shift count to its low five bits, so '1 << 33'
            	        		// gives 2, and a count of -1 shifts by 31.
            	        		val <<= r; DebugInfo("num shift " + val + " (" + n + " << " + r + ")");
            	        	}

            	        }
            	        break;
            	    case 2 :
            	        // ParameterRangeAntlr.g:238:22: ( SHIFT_RIGHT r= numeric_add_sub )
            	        {
            	        	// ParameterRangeAntlr.g:238:22: ( SHIFT_RIGHT r= numeric_add_sub )
            	        	// ParameterRangeAntlr.g:238:23: SHIFT_RIGHT r= numeric_add_sub
            	        	{
            	        		Match(input,SHIFT_RIGHT,FOLLOW_SHIFT_RIGHT_in_numeric_shift1022); 
            	        		PushFollow(FOLLOW_numeric_add_sub_in_numeric_shift1026);
            	        		r = numeric_add_sub();
            	        		state._fsp--;

            	        		// >> on int is arithmetic, so the sign is kept: '0 - 8 >> 1' is -8
            	        		// >> 1 = -4.
            	        		val >>= r; DebugInfo("num shift " + val + " (" + n + " >> " + r + ")");
            	        	}

            	        }
            	        break;
            	
            	}


            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "numeric_shift"


    // $ANTLR start "numeric_add_sub"
    // ParameterRangeAntlr.g:241:1: numeric_add_sub returns [int val] : n= numeric_mult_div ( ADD r= numeric_mult_div | SUBTRACT r= numeric_mult_div )* ;
    public int numeric_add_sub() // throws RecognitionException [1]
    {   
        // Folds + and - left to right over mult_div operands: '10 - 3 - 2' gives 7, then 5, and '2
        // + 3 * 4' gives 14 because 3 * 4 is parsed as one operand.
        int val = default(int);

    	int n = default(int);
    	int r = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:243:3: (n= numeric_mult_div ( ADD r= numeric_mult_div | SUBTRACT r= numeric_mult_div )* )
            // ParameterRangeAntlr.g:243:5: n= numeric_mult_div ( ADD r= numeric_mult_div | SUBTRACT r= numeric_mult_div )*
            {
            	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub1056);
            	n = numeric_mult_div();
            	state._fsp--;

            	val = n;
            	// ParameterRangeAntlr.g:245:5: ( ADD r= numeric_mult_div | SUBTRACT r= numeric_mult_div )*
            	bool loop19 = true;
            	do 
            	{
            	    int alt19 = 3;
            	    // Only ADD and SUBTRACT continue the loop. There is no unary minus, so a
            	    // negative value has to be written as a subtraction such as '0 - 5'.
            	    int LA19_0 = input.LA(1);
            	    
            	    if ( (LA19_0 == ADD) )
            	    {
            	        alt19 = 1;
            	    }
            	    else if ( (LA19_0 == SUBTRACT) )
            	    {
            	        alt19 = 2;
            	    }
            	    
            
            	    switch (alt19) 
            		{
            			case 1 :
            			    // ParameterRangeAntlr.g:246:6: ADD r= numeric_mult_div
            			    {
            			    	Match(input,ADD,FOLLOW_ADD_in_numeric_add_sub1062); 
            			    	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub1066);
            			    	r = numeric_mult_div();
            			    	state._fsp--;

            			    	// Int arithmetic: unless built with overflow checking, a result
            			    	// past int.MaxValue wraps to a negative value.
            			    	val += r; DebugInfo("num add " + val + " (" + n + " + " + r + ")");
            			    }
            			    break;
            			case 2 :
            			    // ParameterRangeAntlr.g:247:6: SUBTRACT r= numeric_mult_div
            			    {
            			    	Match(input,SUBTRACT,FOLLOW_SUBTRACT_in_numeric_add_sub1075); 
            			    	PushFollow(FOLLOW_numeric_mult_div_in_numeric_add_sub1079);
            			    	r = numeric_mult_div();
            			    	state._fsp--;

            			    	val -= r; DebugInfo("num sub " + val + " (" + n + " - " + r + ")");
            			    }
            			    break;
            	
            			default:
            			    loop19 = false;
            			    break;
            	    }
            	} while (loop19);


            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "numeric_add_sub"


    // $ANTLR start "numeric_mult_div"
    // ParameterRangeAntlr.g:250:1: numeric_mult_div returns [int val] : n= numericAtom ( MULTIPLY r= numericAtom | DIVIDE r= numericAtom | MODULUS r= numericAtom )* ;
    public int numeric_mult_div() // throws RecognitionException [1]
    {   
        // Folds *, / and % over atoms left to right: '7 / 2 * 2' gives 3, then 6, and '7 % 4 * 2'
        // gives 3, then 6.
        int val = default(int);

    	int n = default(int);
    	int r = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:251:3: (n= numericAtom ( MULTIPLY r= numericAtom | DIVIDE r= numericAtom | MODULUS r= numericAtom )* )
            // ParameterRangeAntlr.g:251:5: n= numericAtom ( MULTIPLY r= numericAtom | DIVIDE r= numericAtom | MODULUS r= numericAtom )*
            {
            	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1109);
            	n = numericAtom();
            	state._fsp--;

            	val = n;
            	// ParameterRangeAntlr.g:251:18: ( MULTIPLY r= numericAtom | DIVIDE r= numericAtom | MODULUS r= numericAtom )*
            	bool loop20 = true;
            	do 
            	{
            	    int alt20 = 4;
            	    // Tokens other than the three operators leave alt20 at 4, which falls to the
            	    // default case and ends the loop.
            	    switch ( input.LA(1) ) 
            	    {
            		case MULTIPLY:
            			{
            		    alt20 = 1;
            		    }
            		    break;
            		case DIVIDE:
            			{
            		    alt20 = 2;
            		    }
            		    break;
            		case MODULUS:
            			{
            		    alt20 = 3;
            		    }
            		    break;
            	    
            	    }
            	
            	    switch (alt20) 
            		{
            			case 1 :
            			    // ParameterRangeAntlr.g:252:6: MULTIPLY r= numericAtom
            			    {
            			    	Match(input,MULTIPLY,FOLLOW_MULTIPLY_in_numeric_mult_div1115); 
            			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1119);
            			    	r = numericAtom();
            			    	state._fsp--;

            			    	val *= r; DebugInfo("num mdm " + val + " (" + n + " * " + r + ")");
            			    }
            			    break;
            			case 2 :
            			    // ParameterRangeAntlr.g:253:6: DIVIDE r= numericAtom
            			    {
            			    	Match(input,DIVIDE,FOLLOW_DIVIDE_in_numeric_mult_div1128); 
            			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1132);
            			    	r = numericAtom();
            			    	state._fsp--;

            			    	// Integer division truncates toward zero, so '7 / 2' is 3. A zero
            			    	// divisor throws DivideByZeroException, which is not a
            			    	// RecognitionException and is not caught by the handler below.
            			    	val /= r; DebugInfo("num mdm " + val + " (" + n + " / " + r + ")");
            			    }
            			    break;
            			case 3 :
            			    // ParameterRangeAntlr.g:254:6: MODULUS r= numericAtom
            			    {
            			    	Match(input,MODULUS,FOLLOW_MODULUS_in_numeric_mult_div1141); 
            			    	PushFollow(FOLLOW_numericAtom_in_numeric_mult_div1145);
            			    	r = numericAtom();
            			    	state._fsp--;

            			    	// The remainder takes the sign of the dividend, and a zero divisor
            			    	// throws DivideByZeroException as with /.
            			    	val %= r; DebugInfo("num mdm " + val + " (" + n + " %% " + r + ")");
            			    }
            			    break;
            	
            			default:
            			    loop20 = false;
            			    break;
            	    }
            	} while (loop20);


            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "numeric_mult_div"


    // $ANTLR start "numericAtom"
    // ParameterRangeAntlr.g:257:1: numericAtom returns [int val] : ( INT | HEX | driveCode | paramValue | STRING );
    public int numericAtom() // throws RecognitionException [1]
    {   
        // Turns one token or short construct into an int: a decimal INT, a HEX, DRIVE_CODE,
        // PARAM_VALUE(...) or a STRING, which contributes 0.
        int val = default(int);

    	IToken INT1 = default(IToken);
    	IToken HEX2 = default(IToken);
    	IToken STRING7 = default(IToken);
    	int driveCode3 = default(int);
    	int paramValue4 = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:258:3: ( INT | HEX | driveCode | paramValue | STRING )
            int alt21 = 5;
            // 'DRIVE_CODE' (43) and 'PARAM_VALUE' (40) are dispatched to their own rules; a '('
            // cannot start an atom.
            switch ( input.LA(1) ) 
            {
            case INT:
            	{
                alt21 = 1;
                }
                break;
            case HEX:
            	{
                alt21 = 2;
                }
                break;
            case 43:
            	{
                alt21 = 3;
                }
                break;
            case 40:
            	{
                alt21 = 4;
                }
                break;
            case STRING:
            	{
                alt21 = 5;
                }
                break;
            	default:
            	    NoViableAltException nvae_d21s0 =
            	        new NoViableAltException("", 20, 0, input);

            	    throw nvae_d21s0;
            }

            switch (alt21) 
            {
              case 1 :
                  // ParameterRangeAntlr.g:259:5: INT
                  {
                  	INT1=(IToken)Match(input,INT,FOLLOW_INT_in_numericAtom1181); 
                  	// int.Parse uses the current culture and throws OverflowException for a
                  	// literal beyond int range such as 3000000000; that exception is not a
                  	// RecognitionException and leaves the parser.
                  	val = INT1 != null ? int.Parse((INT1!=null?INT1.Text:null)) : 0; DebugInfo("INT " + (INT1!=null?INT1.Text:null));
                  }
                  break;
              case 2 :
                  // ParameterRangeAntlr.g:260:5: HEX
                  {
                  	HEX2=(IToken)Match(input,HEX,FOLLOW_HEX_in_numericAtom1191); 
                  	// The HEX token's full text is passed to ParseHexValue, whose int result
                  	// becomes the atom's value.
                  	val =  DriveSupport.ParseHexValue(HEX2 != null ? HEX2.Text : null); DebugInfo("HEX " + (HEX2!=null?HEX2.Text:null));
                  }
                  break;
              case 3 :
                  // ParameterRangeAntlr.g:261:5: driveCode
                  {
                  	PushFollow(FOLLOW_driveCode_in_numericAtom1202);
                  	driveCode3 = driveCode();
                  	state._fsp--;

                  	// The evaluator's drive code becomes the atom's value.
                  	val = driveCode3;
                  }
                  break;
              case 4 :
                  // ParameterRangeAntlr.g:262:5: paramValue
                  {
                  	PushFollow(FOLLOW_paramValue_in_numericAtom1214);
                  	paramValue4 = paramValue();
                  	state._fsp--;

                  	// The evaluator's parameter value becomes the atom's value.
                  	val = paramValue4; DebugInfo("paramValue "+paramValue4);
                  }
                  break;
              case 5 :
                  // ParameterRangeAntlr.g:263:5: STRING
                  {
                  	// A STRING atom is consumed but sets no value, so val stays 0 and 'S == 0' is
                  	// true for any STRING S.
                  	STRING7=(IToken)Match(input,STRING,FOLLOW_STRING_in_numericAtom1226); 
                  	DebugInfo("UNKNOWN VAL " + (STRING7!=null?STRING7.Text:null));
                  	DebugInfo("numeric atom" + val);
                  }
                  break;
            
            }
        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        // Also 0 after a recovered error.
        return val;
    }
    // $ANTLR end "numericAtom"


    // $ANTLR start "paramValue"
    // ParameterRangeAntlr.g:265:1: paramValue returns [int val] : 'PARAM_VALUE' '(' ln= INT ',' n= INT '.' tok= PARAM_INT_MODIFIER ')' ;
    public int paramValue() // throws RecognitionException [1]
    {   
        // Matches 'PARAM_VALUE', '(', INT, ',', INT, the ').' literal (42) and a
        // PARAM_INT_MODIFIER, in that order, then asks the evaluator for a value. Nothing after
        // the modifier is matched here.
        int val = default(int);

    	IToken ln = default(IToken);
    	IToken n = default(IToken);
    	IToken tok = default(IToken);

        try 
    	{
            // ParameterRangeAntlr.g:266:3: ( 'PARAM_VALUE' '(' ln= INT ',' n= INT '.' tok= PARAM_INT_MODIFIER ')' )
            // ParameterRangeAntlr.g:267:5: 'PARAM_VALUE' '(' ln= INT ',' n= INT '.' tok= PARAM_INT_MODIFIER ')'
            {
            	Match(input,40,FOLLOW_40_in_paramValue1260); 
            	Match(input,LPAREN,FOLLOW_LPAREN_in_paramValue1262); 
            	// First integer argument of the evaluator call.
            	ln=(IToken)Match(input,INT,FOLLOW_INT_in_paramValue1267); 
            	// The message argument is built before the call, so the INT text is parsed here as
            	// well as below, and an out-of-range literal throws OverflowException at this
            	// point.
            	DebugInfo("ParamVal group is: " + (ln != null ? int.Parse((ln!=null?ln.Text:null)) : 0));
            	Match(input,41,FOLLOW_41_in_paramValue1272); 
            	// Second integer argument of the evaluator call.
            	n=(IToken)Match(input,INT,FOLLOW_INT_in_paramValue1331); 
            	DebugInfo("paramVal num is: " + (n != null ? int.Parse((n!=null?n.Text:null)) : 0));
            	Match(input,42,FOLLOW_42_in_paramValue1364); 
            	// The modifier token's text is the evaluator's third argument.
            	tok=(IToken)Match(input,PARAM_INT_MODIFIER,FOLLOW_PARAM_INT_MODIFIER_in_paramValue1370); 
            	// Both integers are parsed again from their token text, and the modifier text is
            	// passed as is: with 2 and 17 as the integers the call is ParamValue(2, 17,
            	// modifier text). The returned int becomes the atom's value.
            	val = evaluator.ParamValue(ln != null ? int.Parse((ln!=null?ln.Text:null)) : 0,
            					n != null ? int.Parse((n!=null?n.Text:null)) : 0,
            					tok != null ? (tok!=null?tok.Text:null) : null);
            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "paramValue"


    // $ANTLR start "driveCode"
    // ParameterRangeAntlr.g:276:1: driveCode returns [int val] : 'DRIVE_CODE' ;
    public int driveCode() // throws RecognitionException [1]
    {   
        // Matches the 'DRIVE_CODE' literal and reads evaluator.DriveCode at that moment, so with
        // no evaluator set this throws NullReferenceException.
        int val = default(int);

        try 
    	{
            // ParameterRangeAntlr.g:277:3: ( 'DRIVE_CODE' )
            // ParameterRangeAntlr.g:277:5: 'DRIVE_CODE'
            {
            	Match(input,43,FOLLOW_43_in_driveCode1460); 
            	val = evaluator.DriveCode; DebugInfo("DRIVE_CODE " + val);
            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "driveCode"


    // $ANTLR start "isKw"
    // ParameterRangeAntlr.g:280:1: isKw returns [bool val] : 'IS_KW' ;
    public bool isKw() // throws RecognitionException [1]
    {   
        // Matches 'IS_KW' and returns evaluator.IsKw(); the call is made each time the keyword
        // appears, including inside inactive branches.
        bool val = default(bool);

        try 
    	{
            // ParameterRangeAntlr.g:281:2: ( 'IS_KW' )
            // ParameterRangeAntlr.g:281:4: 'IS_KW'
            {
            	Match(input,44,FOLLOW_44_in_isKw1480); 
            	val = evaluator.IsKw();
            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);        }
        finally 
    	{
        }
        return val;
    }
    // $ANTLR end "isKw"


	#region DFA
	
	private void InitializeCyclicDFAs()
	{
	}
 

    /// <summary>
    /// Follow sets for error recovery, one bit per token type: each is passed to Match or pushed by
    /// PushFollow at the call site named after it, and tells recovery which tokens may come next at
    /// that point.
    /// </summary>
    public static readonly BitSet FOLLOW_36_in_range_selection310 = new BitSet(new ulong[]{0x0000000000800000UL});
    public static readonly BitSet FOLLOW_LPAREN_in_range_selection312 = new BitSet(new ulong[]{0x00001900F8800000UL});
    public static readonly BitSet FOLLOW_expr_in_range_selection316 = new BitSet(new ulong[]{0x0000000001000000UL});
    public static readonly BitSet FOLLOW_RPAREN_in_range_selection318 = new BitSet(new ulong[]{0x0000002000000000UL});
    public static readonly BitSet FOLLOW_37_in_range_selection320 = new BitSet(new ulong[]{0x0000001004000000UL});
    public static readonly BitSet FOLLOW_PARAM_RANGE_in_range_selection330 = new BitSet(new ulong[]{0x0000000002000000UL});
    public static readonly BitSet FOLLOW_SEMI_in_range_selection334 = new BitSet(new ulong[]{0x0000004000000000UL});
    public static readonly BitSet FOLLOW_range_selection_in_range_selection344 = new BitSet(new ulong[]{0x0000004000000000UL});
    public static readonly BitSet FOLLOW_38_in_range_selection355 = new BitSet(new ulong[]{0x0000008000000002UL});
    public static readonly BitSet FOLLOW_39_in_range_selection360 = new BitSet(new ulong[]{0x0000003004000000UL});
    public static readonly BitSet FOLLOW_37_in_range_selection366 = new BitSet(new ulong[]{0x0000001004000000UL});
    public static readonly BitSet FOLLOW_PARAM_RANGE_in_range_selection376 = new BitSet(new ulong[]{0x0000000002000000UL});
    public static readonly BitSet FOLLOW_SEMI_in_range_selection380 = new BitSet(new ulong[]{0x0000004000000000UL});
    public static readonly BitSet FOLLOW_range_selection_in_range_selection390 = new BitSet(new ulong[]{0x0000004000000000UL});
    public static readonly BitSet FOLLOW_38_in_range_selection399 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_range_selection_in_range_selection407 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_PARAM_RANGE_in_range_selection428 = new BitSet(new ulong[]{0x0000000000000002UL});
    /// <summary>
    /// These play the same roles as the range_selection sets above, at the matching points in
    /// unit_selection.
    /// </summary>
    public static readonly BitSet FOLLOW_36_in_unit_selection453 = new BitSet(new ulong[]{0x0000000000800000UL});
    public static readonly BitSet FOLLOW_LPAREN_in_unit_selection455 = new BitSet(new ulong[]{0x00001900F8800000UL});
    public static readonly BitSet FOLLOW_expr_in_unit_selection459 = new BitSet(new ulong[]{0x0000000001000000UL});
    public static readonly BitSet FOLLOW_RPAREN_in_unit_selection461 = new BitSet(new ulong[]{0x0000002000000000UL});
    public static readonly BitSet FOLLOW_37_in_unit_selection463 = new BitSet(new ulong[]{0x0000001008000000UL});
    public static readonly BitSet FOLLOW_STRING_in_unit_selection473 = new BitSet(new ulong[]{0x0000000002000000UL});
    public static readonly BitSet FOLLOW_SEMI_in_unit_selection477 = new BitSet(new ulong[]{0x0000004000000000UL});
    public static readonly BitSet FOLLOW_unit_selection_in_unit_selection487 = new BitSet(new ulong[]{0x0000004000000000UL});
    public static readonly BitSet FOLLOW_38_in_unit_selection498 = new BitSet(new ulong[]{0x0000008000000002UL});
    public static readonly BitSet FOLLOW_39_in_unit_selection503 = new BitSet(new ulong[]{0x0000003008000000UL});
    public static readonly BitSet FOLLOW_37_in_unit_selection509 = new BitSet(new ulong[]{0x0000001008000000UL});
    public static readonly BitSet FOLLOW_STRING_in_unit_selection519 = new BitSet(new ulong[]{0x0000000002000000UL});
    public static readonly BitSet FOLLOW_SEMI_in_unit_selection523 = new BitSet(new ulong[]{0x0000004000000000UL});
    public static readonly BitSet FOLLOW_unit_selection_in_unit_selection533 = new BitSet(new ulong[]{0x0000004000000000UL});
    public static readonly BitSet FOLLOW_38_in_unit_selection542 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_unit_selection_in_unit_selection550 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_STRING_in_unit_selection571 = new BitSet(new ulong[]{0x0000000000000002UL});
    /// <summary>
    /// Sets used by the comparison, boolean and numeric rules, each at the call site or Match named
    /// after it.
    /// </summary>
    public static readonly BitSet FOLLOW_numeric_in_int_comparison595 = new BitSet(new ulong[]{0x0000000000007E00UL});
    public static readonly BitSet FOLLOW_EQ_in_int_comparison602 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison606 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_NEQ_in_int_comparison615 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison619 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_LT_in_int_comparison628 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison632 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_GT_in_int_comparison641 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison645 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_GTE_in_int_comparison654 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison658 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_LTE_in_int_comparison667 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_in_int_comparison671 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_subExpr_in_expr703 = new BitSet(new ulong[]{0x0000000000000032UL});
    public static readonly BitSet FOLLOW_LOGICAL_OR_in_expr716 = new BitSet(new ulong[]{0x00001900F8800000UL});
    public static readonly BitSet FOLLOW_subExpr_in_expr720 = new BitSet(new ulong[]{0x0000000000000032UL});
    public static readonly BitSet FOLLOW_LOGICAL_AND_in_expr734 = new BitSet(new ulong[]{0x00001900F8800000UL});
    public static readonly BitSet FOLLOW_subExpr_in_expr738 = new BitSet(new ulong[]{0x0000000000000032UL});
    public static readonly BitSet FOLLOW_LPAREN_in_subExpr780 = new BitSet(new ulong[]{0x00001900F8800000UL});
    public static readonly BitSet FOLLOW_expr_in_subExpr784 = new BitSet(new ulong[]{0x0000000001000000UL});
    public static readonly BitSet FOLLOW_RPAREN_in_subExpr786 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_int_comparison_in_subExpr800 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_TRUE_in_subExpr815 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_FALSE_in_subExpr826 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_isKw_in_subExpr841 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_numeric_or_in_numeric864 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_numeric_xor_in_numeric_or886 = new BitSet(new ulong[]{0x0000000000000042UL});
    public static readonly BitSet FOLLOW_BITWISE_OR_in_numeric_or894 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_xor_in_numeric_or898 = new BitSet(new ulong[]{0x0000000000000042UL});
    public static readonly BitSet FOLLOW_numeric_and_in_numeric_xor927 = new BitSet(new ulong[]{0x0000000000000102UL});
    public static readonly BitSet FOLLOW_XOR_in_numeric_xor933 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_and_in_numeric_xor937 = new BitSet(new ulong[]{0x0000000000000102UL});
    public static readonly BitSet FOLLOW_numeric_shift_in_numeric_and964 = new BitSet(new ulong[]{0x0000000000000082UL});
    public static readonly BitSet FOLLOW_BITWISE_AND_in_numeric_and971 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_shift_in_numeric_and975 = new BitSet(new ulong[]{0x0000000000000082UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift1000 = new BitSet(new ulong[]{0x0000000000600002UL});
    public static readonly BitSet FOLLOW_SHIFT_LEFT_in_numeric_shift1006 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift1010 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_SHIFT_RIGHT_in_numeric_shift1022 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_add_sub_in_numeric_shift1026 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub1056 = new BitSet(new ulong[]{0x0000000000030002UL});
    public static readonly BitSet FOLLOW_ADD_in_numeric_add_sub1062 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub1066 = new BitSet(new ulong[]{0x0000000000030002UL});
    public static readonly BitSet FOLLOW_SUBTRACT_in_numeric_add_sub1075 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numeric_mult_div_in_numeric_add_sub1079 = new BitSet(new ulong[]{0x0000000000030002UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1109 = new BitSet(new ulong[]{0x00000000001C0002UL});
    public static readonly BitSet FOLLOW_MULTIPLY_in_numeric_mult_div1115 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1119 = new BitSet(new ulong[]{0x00000000001C0002UL});
    public static readonly BitSet FOLLOW_DIVIDE_in_numeric_mult_div1128 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1132 = new BitSet(new ulong[]{0x00000000001C0002UL});
    public static readonly BitSet FOLLOW_MODULUS_in_numeric_mult_div1141 = new BitSet(new ulong[]{0x00000900C8000000UL});
    public static readonly BitSet FOLLOW_numericAtom_in_numeric_mult_div1145 = new BitSet(new ulong[]{0x00000000001C0002UL});
    public static readonly BitSet FOLLOW_INT_in_numericAtom1181 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_HEX_in_numericAtom1191 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_driveCode_in_numericAtom1202 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_paramValue_in_numericAtom1214 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_STRING_in_numericAtom1226 = new BitSet(new ulong[]{0x0000000000000002UL});
    /// <summary>
    /// Sets used by paramValue, driveCode and isKw, one per matched token or sub-rule call.
    /// </summary>
    public static readonly BitSet FOLLOW_40_in_paramValue1260 = new BitSet(new ulong[]{0x0000000000800000UL});
    public static readonly BitSet FOLLOW_LPAREN_in_paramValue1262 = new BitSet(new ulong[]{0x0000000040000000UL});
    public static readonly BitSet FOLLOW_INT_in_paramValue1267 = new BitSet(new ulong[]{0x0000020000000000UL});
    public static readonly BitSet FOLLOW_41_in_paramValue1272 = new BitSet(new ulong[]{0x0000000040000000UL});
    public static readonly BitSet FOLLOW_INT_in_paramValue1331 = new BitSet(new ulong[]{0x0000040000000000UL});
    public static readonly BitSet FOLLOW_42_in_paramValue1364 = new BitSet(new ulong[]{0x0000000100000000UL});
    public static readonly BitSet FOLLOW_PARAM_INT_MODIFIER_in_paramValue1370 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_43_in_driveCode1460 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_44_in_isKw1480 = new BitSet(new ulong[]{0x0000000000000002UL});
	#endregion 

}
}  
