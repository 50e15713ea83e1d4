/*
 * Wraps one service-parameter entry read from XML and turns a raw integer Value into display text.
 * The constructor copies fields from the entry and evaluates the entry's resolution script to get
 * the decimal places. GetDisplayString uses either that resolution or the motor-pole conversion,
 * or it evaluates each display-format specifier script and fills a format string. Both script
 * runners pass this object as the parser's evaluator, so the scripts read Value, DriveCode and the
 * helper methods through IServiceParamFormatEvaluator.
 */
using System;

namespace DriveSupport
{
	public class ServiceParamItemDefinition : IServiceParamFormatEvaluator
	{
		private serviceParamEntry entry;		// populated from XML file		
		private int driveCode;				

		public ServiceParamItemDefinition(serviceParamEntry entry, int driveId)
		{
			this.entry = entry;
			Name           = entry.description;
			Units          = entry.units;
			Value          = 0;
			Index          = entry.index;
			
			// Processed from the ANTRL string 
			driveCode = driveId;
			// driveCode is assigned before this runs, and Value is still 0, so the resolution
			// script sees exactly those values through this evaluator.
			Resolution = ProcessValueAntlr(entry.resolution);
			UseMotorPoles = entry.useMotorPoles;
			ToolTips = "";
		}


		public string Name {
			get;
			set;
		}

		public string ToolTips {
			get;
			set;
		}

		public string Units {
			get;
			set;
		}

		public int Index {
			get;set;
		}

		public int Resolution {
			get;
			set;
		}

		public int Value {
			get;
			set;
		}

		public bool UseMotorPoles {
			get;
			set;
		}

		public int DrivePolarPairs {
			get;
			set;
		}
		public int SpeedScaledValue
		{
		  get;
		  set;
		}

		public string GetDisplayString()
		{
			// First get the rounded value based on the nominal resolution 
			double mod_val  = (double)Value / Math.Pow(10,Resolution);

			// Just return the scaled resolution 
			if (entry.displayFormat == null) {

        if (UseMotorPoles) {
          short calc_display_val = 0;
          if (DrivePolarPairs == 0)
          {
            // With no pole pairs the shifted value is divided by 6 and read as tenths of Hz. For
            // example, Value 300 with SpeedScaledValue 1 gives 600 / 6 = 100, which is shown as
            // "10.0".
            calc_display_val = (short) ((Value << SpeedScaledValue) / 6);
            Units = "Hz";
            return string.Format("{0:F1}", calc_display_val / 10.0);
          }
			    // Otherwise the shifted value is divided by the pole-pair count and shown as whole
			    // rpm. For example, Value 300, SpeedScaledValue 1 and 4 pairs give 150.
			    calc_display_val   = (short)((Value << SpeedScaledValue) / DrivePolarPairs);
			    Units              = "rpm";
			    return string.Format("{0:F0}", calc_display_val);
        } 
        else
        {
          // Normal resolution applies 
          if (Resolution == 0)
          {
            return string.Format("{0:F0}", mod_val);
          }
          // Resolution 2 builds "{0:F2}", so 1234 is shown as "12.34".
          string format = "{0:F" + Resolution + "}";
          return string.Format(format, mod_val);
        }
			} else {
				// Otherwise process the ANTRL string...
				try {
					object[]  args = new object[entry.displayFormat.specifier.Length];
					for (int loop = 0; loop < args.Length; loop++)
					{
						// Each specifier is a separate script, and its result becomes the
						// positional argument with the same index in the format string.
						args[loop] = ProcessServiceParamDisplayAntlr(entry.displayFormat.specifier[loop]);
					}
					string format = entry.displayFormat.formatString;
					// The XML text holds escapes as literal backslash sequences, so they are
					// turned into real control characters before formatting.
					format        = format.Replace("\\r", "\r");
					format        = format.Replace("\\n", "\n");
					format        = format.Replace("\\t", "\t");
					return String.Format(format, args);					
				} catch {
					// Any script, cast or format failure shows this marker instead of throwing to
					// the UI.
					return "PARSE ERROR";
				}
			}
		}

		public int GetCurrentValue(int subIndex)
		{
			return Value;
		}

		public int GetAbsResult(int val)
		{
			if (val < 0)
				return -(val);

			return (val);
		}

		public bool IsKw()
		{
			return true;
		}

		#region Properties
		public int DriveCode
		{
			get { return driveCode; }
		}

		// -------------------------------------------------------------------------

		// This code adds the ability to run an ANTRL script when parsing the drive *.XML file
		public object ProcessServiceParamDisplayAntlr(string text)
		{
			Antlr.Runtime.ANTLRStringStream inputStream   = new Antlr.Runtime.ANTLRStringStream(text);
			ServiceParameterDisplayAntlrLexer antlrLexer  = new ServiceParameterDisplayAntlrLexer(inputStream);
			Antlr.Runtime.CommonTokenStream cts           = new Antlr.Runtime.CommonTokenStream(antlrLexer);
			ServiceParameterDisplayAntlrParser antlrParse = new ServiceParameterDisplayAntlrParser(cts);
			antlrParse.SetEvaluator(this);

			try {
				// A failed parse falls through and yields 0 as the argument.
				return antlrParse.output().o;
			} catch {
				// There was an error processing this ANTRL Text, so just ignore...
			}
			return 0;
		}

		public int ProcessValueAntlr(string text)
		{
			Antlr.Runtime.ANTLRStringStream inputStream   = new Antlr.Runtime.ANTLRStringStream(text);
			ServiceParamItemAntlrLexer antlrLexer         = new ServiceParamItemAntlrLexer(inputStream);
			Antlr.Runtime.CommonTokenStream cts           = new Antlr.Runtime.CommonTokenStream(antlrLexer);
			ServiceParamItemAntlrParser antlrParse        = new ServiceParamItemAntlrParser(cts);
			antlrParse.SetEvaluator(this);

			try {
				// Parse failures yield 0, which GetDisplayString then treats as no decimal places.
				return antlrParse.processed_value();
			} catch {
				// There was an error processing this ANTRL Text, so just ignore...
			}
			return 0;
		}
		#endregion
	}
}
