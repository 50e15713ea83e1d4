/*
 * Models a drive parameter whose value is one option from a list defined in a listType definition.
 * The selected option value is held as a short. Conditions attached to options, to locking and to
 * hiding are evaluated through an ANTLR-generated parser, with this object as the evaluator.
 * Changing the value notifies listeners and runs any propagation expression. When the parameter
 * belongs directly to a group of a connected drive and is being edited, the change is also sent to
 * the drive.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace DriveSupport
{
    public class ListParameter : Parameter
    {
        /// <summary>
        /// The definition supplies the options, flags and condition strings read by almost every
        /// member below.
        /// </summary>
        private listType listDefinition;
        /// <summary>
        /// The currently selected option value, stored truncated to short.
        /// </summary>
        private short selectedIndex;
        private int internalDef;
        private int userDef;
        bool userEditParam;
        bool hasEdited;

        /// <summary>
        /// Delegates to the group constructor using the composite's owning group, then records the
        /// composite parent. A non-null compositeParent stops SetInternalValue from writing to the
        /// drive.
        /// </summary>
        public ListParameter(listType definition, int driveCode, CompositeParameter parent, int driveSubCode)
            :this(definition,driveCode,parent.OwningGroup,driveSubCode)
        {
            compositeParent = parent;
        }

        protected bool isVisible=true;
        bool setAsHidden = true;
        public ListParameter(listType definition, int driveCode, ParameterGroup owningGroup, int driveSubCode)
            :base(definition,driveCode,owningGroup,driveSubCode)
        {            
            listDefinition=definition;
            isVisible = definition.isVisible;
            // The default is an expression evaluated once here. The result becomes both the stored
            // default and, through SetToDefault, the starting selection.
            internalDef = ProcessParamAntlr(listDefinition.defaultValue);
            SetToDefault();
           
        }

        /// <summary>
        /// Both branches copy internalDef into the selection and notify, so the result is the same
        /// whether or not the parameter is read-only.
        /// </summary>
        public override void SetToDefault()
        {
            if (IsReadOnly)
            {
                selectedIndex = (short) internalDef;
                NotifyParameterChanged();
            }
            else
            {
                selectedIndex = (short) internalDef;
                NotifyParameterChanged();
            }
        }

        public listType ParamDefinition
        {
            set
            {
                // Replaces the definition only. isVisible and internalDef keep the values computed
                // from the earlier definition.
                listDefinition=value;
            }
        }

        public override void SetToUserDefault()
        {            
            if (IsReadOnly)
            {
                selectedIndex = (short) userDef;
                NotifyParameterChanged();
            }
            else
            {
                selectedIndex = (short) userDef;
                NotifyParameterChanged();
            }
        }
        
        public override string GetPlcParamUnit(int index)
        {
            return "";
        }

        /// <summary>
        /// Finds the first option whose value equals the current selection and whose condition
        /// currently passes. For option value 2 with text "Auto", the result is "2: Auto". If
        /// nothing matches, the result is the literal "ERROR".
        /// </summary>
        public override string DisplayValue
        {
            get
            {
                foreach(listOptionType olt in listDefinition.option)
                {
                    if (olt.optionValue==InternalValue && IncludeOption(olt))
                    {
                        return GetDisplayTextForOption(olt);
                    }
                }
                return "ERROR";
            }
        }

        public override string DefaultValue
        {
            get
            {
                foreach(listOptionType olt in listDefinition.option)
                {
                    if ( olt.optionValue == internalDef && IncludeOption(olt))
                    {
                        return GetDisplayTextForOption(olt);
                    }
                }
                return "ERROR";
            }
        }

        public override string UserDefaultDisplayValue
        {
            get
            {
                foreach(listOptionType olt in listDefinition.option)
                {
                    if ( olt.optionValue == userDef && IncludeOption(olt))
                    {
                        return GetDisplayTextForOption(olt);
                    }
                }
                return "ERROR";
            }
        }
       
        /// <summary>
        /// The index argument is ignored because a list parameter has a single value.
        /// </summary>
        public override int GetInternalValue(int index)
        {            
            return selectedIndex;
        }

        /// <summary>
        /// A changed value goes to the drive only when all of these hold: there is no composite
        /// parent, the group and drive exist, the drive is connected, the group number is nonzero,
        /// and an edit is in progress. The value is then stored locally either way.
        /// </summary>
        public override void SetInternalValue(int index, int value)
        {
            if (selectedIndex != (short)value)
            {
            if (compositeParent==null && owningGroup!=null && owningGroup.OwningDrive!=null
                    && owningGroup.OwningDrive.IsConnected 
                    && owningGroup.GroupNumber!=0 && ParamEditing)
            {
                owningGroup.OwningDrive.UpdateParamValueInConnectMode(this,index,value);
                //if control is used then we need to set bool value and reset it here
                this.ParamEditing = false;
            }
            // This repeats the outer comparison, so the local store always happens once the value
            // is known to differ.
            if(selectedIndex != (short) value)
                SetInternalValueNoWriteToDrive(index, value);
            }
            // ParamEditing is cleared on every call, including when the value did not change.
            if (ParamEditing) //reset value in case toggle button is used
                ParamEditing = false;
        }

        /// <summary>
        /// Values are compared and stored as short, so 70000 becomes 4464. Setting 70000 when 4464
        /// is already selected is treated as no change.
        /// </summary>
        public override void SetInternalValueNoWriteToDrive(int index, int value)
        {
            if (selectedIndex != (short)value)
            {
                selectedIndex = (short)value;

                NotifyParameterChanged();

                if (listDefinition.propagationDefinition != null)
                {
                    // The propagation expression runs after the new selection is stored and
                    // listeners are notified. Its return value is discarded.
                    ProcessParamAntlr(listDefinition.propagationDefinition);
                }
            }
        }
        
        public override int InternalValue
        {
            get
            {
                return GetInternalValue(0);
            }
            set
            {
                SetInternalValue(0,value);
            }
        }        

        public override bool ParamEditing
        {
            get { return userEditParam; }
            set { userEditParam = value; }
        }

        public override bool HasEdited
        {
            get 
            { 
                return hasEdited; 
            }
            set 
            { 
                hasEdited = value; 
            }
        }
        
        /// <summary>
        /// Both the setter and the getter truncate to short. Listeners are notified only when the
        /// stored value actually changes.
        /// </summary>
        public override int UserDefaultValue
        {
            get
            {
                return (short) userDef;
            }
            set
            {
                if (userDef != (short)value)
                {
                    userDef = (short)value;
                    NotifyParameterChanged();
                }
            }
        }

        public override int DecimalPlaces
        {
            get
            {
                return 0; /* listParameters are always ints */
            }
            set
            {
                /* can't set for list parameter */
            }
        }

        public override bool IsSigned
        {
            get
            {
                return false;
            }
            set
            {
                /* this wasn't set in list parameter original */
            }
        }

        /// <summary>
        /// This follows the same truncate-and-notify-on-change rule as UserDefaultValue.
        /// </summary>
        public override int InternalDefaultValue
        {
            get
            {
                return (short) internalDef;
            }
            set
            {
                if (internalDef != (short)value)
                {
                    internalDef=(short) value;
                    NotifyParameterChanged();
                }
            }
        }

        /// <summary>
        /// Only options whose conditions currently pass are listed, in definition order. Each entry
        /// uses the same "value: text" format as DisplayValue.
        /// </summary>
        public List<string> GetOptionList()
        {
            List<string> displayOptions=new List<string>();
            foreach(listOptionType o in listDefinition.option)
            {
                if(IncludeOption(o))
                {
                    displayOptions.Add(GetDisplayTextForOption(o));
                }
            }
            return displayOptions;
        }

        private string GetDisplayTextForOption(listOptionType o)
        {
            return o.optionValue + ": " + o.optionText;
        }

        public override int BulkTransferIndex
        {
            get
            {
                return listDefinition.bulkTransferIndex;
            }
        }

        public override bool IsVisible
        {
            get
            {                
                return isVisible;
            }
            set
            {
                // Writes are ignored unless the definition enables visibility control.
                if (IsVisibleControlEnabled)
                {
                    isVisible = value;
                }
            }
        }
   
        public override bool IsPLCParam
        {
            get
            {
                return listDefinition.isPLCParam;
            }
        }

        public override bool ShowPLCParam
        {
            get
            {
                return false;
            }
            set
            {
                //the list param switch is not defined. it is used in PLC param only
            }
        }

        public override bool BulkTransferPriority
        {
            get
            {
                return listDefinition.bulkTransferPriorityValue;
            }
        }

        public override bool IsVisibleControlEnabled
        {
            get
            {
                return listDefinition.isVisibleEnabled;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return listDefinition.@readonly;
            }
        }

        public override bool IsEditableInConnectMode
        {
            get
            {
                return listDefinition.editableInConnectMode;
            }
        }

        public override bool NoCtrlModeChangeInConnectMode
        {
            get
            {
                return listDefinition.noCtrlModeChangeInConnectMode;
            }
        }

        public override bool IsLocked
        {
            get
            {
                // With no lock condition the parameter is never locked. Otherwise the condition is
                // evaluated on every read.
                if (listDefinition.locked!=null)
                {
                    return ProcessConditionAntlr(listDefinition.locked);
                }
                return false;
            }

        }

        public override string LockedMessage
        {
            get
            {
                return listDefinition.lockmessage;
            }
        }

        public override bool IsHidden
        {
            get
            {
            	// A missing hide condition means not hidden. When a condition is present it hides
            	// the parameter only while setAsHidden is true, which is its starting value.
            	if (listDefinition.isHidden == null)
            	    {
            	        return false;
            	    }
                return (ProcessConditionAntlr(listDefinition.isHidden)) && (setAsHidden);
            }
        }

        public override bool  SetAsHidden
        {
            set { setAsHidden = value; }
        }

        public bool AffectsVisibilty
        {
            get
            {
                return listDefinition.affectsGroupVisibility;
            }
        }
 
        public override bool RealTimeUpdate
        {
            get
            {
                return listDefinition.realTimeUpdate;
            }
            set
            {
                listDefinition.realTimeUpdate = value;
            }
        }

        public override int NumSubParams
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// This is the reverse of the display format: the text must exactly equal "value: text" for
        /// an option whose condition passes. Setting the value goes through InternalValue, so the
        /// drive-write rules apply. Text with no match throws ArgumentException.
        /// </summary>
        public void SetDisplayCurrent(string newVal)
        {
            foreach(listOptionType o in listDefinition.option)
            {
                if (GetDisplayTextForOption(o) == newVal)
                {
                    if (IncludeOption(o)) 
                    {
                        InternalValue = (short)o.optionValue;
                        return;
                    }
                }
            }
            throw new ArgumentException("Unknown value "+newVal);            
        }

        /// <summary>
        /// An empty condition string is treated the same as no condition. Any other string is lexed
        /// and parsed fresh on every call, and the boolean from expr() decides whether the option
        /// is included.
        /// </summary>
        protected bool IncludeOption(listOptionType o)
        {
            // if no condition then must want all
            if(o.condition==null)
            {
                return true;
            }
            // using antlr parse the condition that was specified in the xml            
            if(o.condition=="")
            {
                return true;
            }
            Antlr.Runtime.ANTLRStringStream inputStream = new Antlr.Runtime.ANTLRStringStream(o.condition);
            ParameterAntlrLexer lexer = new ParameterAntlrLexer(inputStream);
            Antlr.Runtime.CommonTokenStream tokenStream = new Antlr.Runtime.CommonTokenStream(lexer);
            ParameterAntlrParser parser = new ParameterAntlrParser(tokenStream);

            parser.SetEvaluator(this);
            // now return value of expression in the condition
            return parser.expr();
        }

        /// <summary>
        /// Checks every option defined, without looking at option conditions, so a value can be
        /// valid here yet be hidden from GetOptionList.
        /// </summary>
        public bool IsValidValue(int value)
        {
            foreach(listOptionType o in listDefinition.option)
            {
                if(o.optionValue == value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
