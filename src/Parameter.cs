/*
 * Holds one drive parameter's definition data and its place in a group, and leaves the value
 * storage and display to subclasses. Each Process...Antlr method builds a fresh lexer and parser
 * over the script and passes this parameter as the evaluator, so PARAM_VALUE and SET_PARAM_VALUE
 * in a script call back into ParamValue and SetParamValue, which look other parameters up through
 * the owning group's drive. Subclasses call NotifyParameterChanged after a change so the events
 * reach their listeners.
 */
using System;
using Antlr.Runtime;

namespace DriveSupport
{
    /// <summary>
    /// Base of every drive parameter. It holds what the definition gives, evaluates the definition's
    /// scripts through the ANTLR parsers with this parameter as the evaluator, and raises the change
    /// events that the group forwards.
    /// </summary>
    public abstract class Parameter : IParamEvaluator
    {
        #region Constants
        /// <summary>
        /// Modifiers of PARAM_VALUE(group,param).X and SET_PARAM_VALUE(group,param).X in the
        /// definition scripts; the lexers know the same words.
        /// </summary>
        public const string MODIFIER_VALUE = "VAL";
        public const string MODIFIER_DEFAULT = "DEF";
        public const string MODIFIER_DISPLAY = "TEXT";
        #endregion

        public event ParameterUpdatedHandler ParameterDataChanged;
        public event VisibilityChangeHandler VisibilityParameterChanged;

        protected CompositeParameter compositeParent;
        protected ParameterGroup owningGroup;
        private parameterType definition;
        private int driveCode;
        private int driveSubCode;
        private string shortDescription = "";
        private string longDescription = "";
        private bool highlightCopiedParam;
        private bool sameAsSource;

        /// <summary>
        /// owningGroup may be null, and the members that reach the drive check for that, while def
        /// is read by the definition properties without a check, so it must not be null.
        /// </summary>
        protected Parameter(parameterType def, int driveCode, ParameterGroup owningGroup, int driveSubCode)
        {
            this.definition = def;
            this.driveCode = driveCode;
            this.owningGroup = owningGroup;
            this.driveSubCode = driveSubCode;
        }

        #region Abstract
        public abstract void SetToDefault();
        public abstract void SetToUserDefault();
        public abstract string GetPlcParamUnit(int index);
        public abstract void SetInternalValue(int index, int value);
        public abstract void SetInternalValueNoWriteToDrive(int index, int value);
        public abstract int GetInternalValue(int index);
        public abstract string DisplayValue { get; }
        public abstract string DefaultValue { get; }
        public abstract string UserDefaultDisplayValue { get; }
        public abstract string LockedMessage { get; }
        public abstract int BulkTransferIndex { get; }
        public abstract int NumSubParams { get; }
        public abstract bool IsPLCParam { get; }
        public abstract bool BulkTransferPriority { get; }
        public abstract bool IsVisibleControlEnabled { get; }
        public abstract bool IsReadOnly { get; }
        public abstract bool IsEditableInConnectMode { get; }
        public abstract bool NoCtrlModeChangeInConnectMode { get; }
        public abstract bool IsLocked { get; }
        public abstract bool IsHidden { get; }
        public abstract bool IsSigned { get; set; }
        public abstract bool HasEdited { get; set; }
        public abstract bool ParamEditing { get; set; }
        public abstract bool ShowPLCParam { get; set; }
        public abstract bool IsVisible { get; set; }
        public abstract bool RealTimeUpdate { get; set; }
        public abstract int DecimalPlaces { get; set; }
        public abstract int InternalValue { get; set; }
        public abstract int InternalDefaultValue { get; set; }
        public abstract int UserDefaultValue { get; set; }
        public abstract bool SetAsHidden { set; }
        #endregion

        #region Definition values
        public int ParamNum
        {
            get { return definition.paramNumber; }
        }

        public ParameterGroup OwningGroup
        {
            get { return owningGroup; }
        }

        public bool ShowAuto
        {
            get { return definition.showAuto; }
        }

        public bool CanCopyParam
        {
            get { return definition.canCopy; }
        }

        public bool CopyAndChangeValue
        {
            get { return definition.copyAndChangeGear; }
        }

        public bool HighlightCopiedParam
        {
            get { return highlightCopiedParam; }
            set { highlightCopiedParam = value; }
        }

        public bool SameAsSource
        {
            get { return sameAsSource; }
            set { sameAsSource = value; }
        }

        public string ShortDescription
        {
            get { return shortDescription; }
            set { shortDescription = value; }
        }

        public string LongDescription
        {
            get { return longDescription; }
            set { longDescription = value; }
        }

        public int DriveCode
        {
            get { return driveCode; }
        }

        public int DriveSubCode
        {
            get { return driveSubCode; }
        }

        public string DriveDescription
        {
            get
            {
                // Without a group or drive the description is an empty string rather than null.
                if (owningGroup == null || owningGroup.OwningDrive == null) return "";
                return owningGroup.OwningDrive.DriveDescription();
            }
        }
        #endregion

        /// <summary>
        /// Tells the listeners that the value changed, and the visibility listeners too when this
        /// parameter decides which others are shown.
        /// </summary>
        protected void NotifyParameterChanged()
        {
            // An event with no subscribers is null in C#, hence the check before each raise.
            if (ParameterDataChanged != null)
            {
                ParameterDataChanged(this, EventArgs.Empty);
            }
            // Only a ListParameter whose AffectsVisibilty is set raises the visibility event, and
            // it does so after the data event; any other parameter raises only the data event.
            if (this is ListParameter && (this as ListParameter).AffectsVisibilty && VisibilityParameterChanged != null)
            {
                VisibilityParameterChanged(this, EventArgs.Empty);
            }
        }

        #region Antlr
        /// <summary>
        /// Evaluates a value or propagation script. A null script is worth 0.
        /// </summary>
        protected int ProcessParamAntlr(string text)
        {
            if (text == null) return 0;
            // A new parser is built per call, so no parse state carries over between scripts.
            ParameterAntlrParser parser = new ParameterAntlrParser(new CommonTokenStream(new ParameterAntlrLexer(new ANTLRStringStream(text))));
            parser.SetEvaluator(this);
            return parser.processed_value();
        }

        /// <summary>
        /// Evaluates a condition. A null script means no condition, which holds.
        /// </summary>
        public bool ProcessConditionAntlr(string text)
        {
            // A null condition counts as true, so a definition without a condition passes.
            if (text == null) return true;
            ParameterAntlrParser parser = new ParameterAntlrParser(new CommonTokenStream(new ParameterAntlrLexer(new ANTLRStringStream(text))));
            parser.SetEvaluator(this);
            return parser.expr();
        }

        protected string ProcessRangeSelectionAntlr(string text)
        {
            // With no script there is no selection, and the caller gets null.
            if (text == null) return null;
            ParameterRangeAntlrParser parser = new ParameterRangeAntlrParser(new CommonTokenStream(new ParameterRangeAntlrLexer(new ANTLRStringStream(text))));
            parser.SetEvaluator(this);
            return parser.range_selection(true);
        }

        protected string ProcessUnitSelectionAntlr(string text)
        {
            if (text == null) return null;
            // Range and unit selection share one parser type and differ only in the rule they
            // start from.
            ParameterRangeAntlrParser parser = new ParameterRangeAntlrParser(new CommonTokenStream(new ParameterRangeAntlrLexer(new ANTLRStringStream(text))));
            parser.SetEvaluator(this);
            return parser.unit_selection(true);
        }
        #endregion

        #region IParamEvaluator
        /// <summary>
        /// The parameter a script names, or null while the drive's groups are still being built.
        /// </summary>
        private Parameter FindParameter(int group, int param)
        {
            // Any failure of the lookup, such as a group or parameter number the drive lacks, is
            // swallowed and becomes null, so a script naming an unknown parameter reads 0 through
            // ParamValue and its writes are dropped.
            if (owningGroup == null || owningGroup.OwningDrive == null) return null;
            try
            {
                return owningGroup.OwningDrive.GetSingleParameter(group, param);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reading another parameter from a script: the lookup goes through the owning drive, and a
        /// missing drive or parameter reads as 0.
        /// </summary>
        public int ParamValue(int group, int param, string modifier)
        {
            Parameter p = FindParameter(group, param);
            if (p == null) return 0;
            // String == compares by value in C#. DEF yields the default value; every other
            // modifier, including VAL, TEXT and null, yields the current value, so
            // PARAM_VALUE(2,5).DEF returns the InternalDefaultValue of parameter 5 in group 2.
            if (modifier == MODIFIER_DEFAULT) return p.InternalDefaultValue;
            return p.InternalValue;
        }

        public void SetParamValue(int group, int param, string modifier, int value)
        {
            Parameter p = FindParameter(group, param);
            // A non-null p implies owningGroup and its drive exist, so the second test never
            // dereferences null; writes are dropped while the drive disallows propagation.
            if (p == null || !owningGroup.OwningDrive.AllowPropagationOfChanges) return;
            // Assigning through the target's property lets that subclass's setter apply its own
            // handling of the new value.
            if (modifier == MODIFIER_DEFAULT) p.InternalDefaultValue = value;
            else p.InternalValue = value;
        }

        public void SetParamValue(int group, int param, string modifier, string value)
        {
            Parameter p = FindParameter(group, param);
            if (p == null || !owningGroup.OwningDrive.AllowPropagationOfChanges) return;
            // The modifier is not used in this overload; a text value is applied only to a
            // RangeParameter or ListParameter through SetDisplayCurrent, and other kinds ignore
            // it.
            if (p is RangeParameter) (p as RangeParameter).SetDisplayCurrent(value);
            else if (p is ListParameter) (p as ListParameter).SetDisplayCurrent(value);
        }

        public bool IsKw()
        {
            // With no drive to ask, power units are taken as kW.
            if (owningGroup == null || owningGroup.OwningDrive == null) return true;
            return owningGroup.OwningDrive.DrivePowerUnits == PowerType.kW;
        }
        #endregion
    }
}
