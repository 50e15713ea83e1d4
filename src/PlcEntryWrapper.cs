/*
 * Wraps one plcEntry block description and derives the state a diagram edits: ordered input and
 * output pin lists, property values keyed by id, and unit labels keyed by property id. The
 * constructor reads the entry's item arrays once to collect dynamic pin groups, property defaults
 * and labels. After that, setPins() builds the fixed pins, setPins(pairs) also expands each
 * dynamic group into numbered pins, and changeNumberOfPins resizes one group in place. Numeric
 * properties are stored as integers scaled by their decimal places, and the set and display
 * methods convert in each direction. A static counter hands out IDs and is pushed past any
 * explicit ID.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime;
using System.Windows.Forms;


namespace DriveSupport{
    
    /// <summary>
    /// Holds one index/value row. The wrapper creates an empty list of these only when the entry's
    /// first Items2 element is a plcLookUp.
    /// </summary>
    public class PlcFunctionBlockLoopUp{

        public int Index { get; set; }
        public int Value { get; set; }
        public PlcFunctionBlockLoopUp()
        {

        }
    }
    /// <summary>
    /// Holds one index/value row. The wrapper creates an empty list of these only when the entry's
    /// first Items2 element is a plcInterpolation.
    /// </summary>
    public class PlcFunctionBlockInterpolation
    {

        public int Index { get; set;}
        public int Value { get; set; }
        public PlcFunctionBlockInterpolation()
        {

        }
    }
    /// <summary>
    /// Holds a single set of read settings per wrapper, created when the first Items2 element is a
    /// plcReadModbus. Every field starts at 0.
    /// </summary>
    public class PlcFunctionBlockReadModbus
    {

        public int Index { get; set; }
        public int PollsNum { get; set; }
        public int MemoryStartAdr { get; set; }
        public int SlaveAdr { get; set; }
        public int RegisterAdr { get; set; }
        public int PollLength { get; set; }
        public PlcFunctionBlockReadModbus()
        {

        }
    }
    /// <summary>
    /// Holds a single set of write settings per wrapper, created when the first Items2 element is a
    /// plcWriteModbus. Every field starts at 0.
    /// </summary>
    public class PlcFunctionBlockWriteModbus
    {

        public int Index { get; set; }
        public int PollsNum { get; set; }
        public int MemoryStartAdr { get; set; }
        public int SlaveAdr { get; set; }
        public int RegisterAdr { get; set; }
        public int PollLength { get; set; }
        public PlcFunctionBlockWriteModbus()
        {

        }
    }
    
    public class PlcEntryWrapper{

        /// <summary>
        /// The wrapped description. Items holds input pins, Items1 holds output pins, and Items2
        /// holds properties, with first-element checks deciding the table type. Symbol supplies the
        /// unit labels.
        /// </summary>
        private plcEntry entry;
        /// <summary>
        /// Input pins in display order, starting with the enable pin when it is shown. The list
        /// stays empty until a setPins overload runs, and getInputPinIndex positions refer to it.
        /// </summary>
        private List<plcPin> validInputPins;
        private List<plcPin> validOutputPins;
        /// <summary>
        /// Dynamic pin groups found in Items and Items1 at construction. Their count and order
        /// never change afterwards.
        /// </summary>
        private List<plcDynamicPinBlock> inputDynamicPins;
        private List<plcDynamicPinBlock> outputDynamicPins;
        /// <summary>
        /// Maps a group label to its current pin count. setPins(pairs) replaces it with the
        /// caller's own list object, so changeNumberOfPins then writes into that same list.
        /// </summary>
        private List<KeyValuePair<string, int>> dynamicPins;
        /// <summary>
        /// Properties in insertion order. Numeric values are kept as ints scaled by ten to the
        /// property's decimal places. The set methods move an updated entry to the end, which
        /// shifts positional lookups.
        /// </summary>
        private List<KeyValuePair<string, object>> properties;
        /// <summary>
        /// Maps a property id to the text of the Symbol label bound to it.
        /// </summary>
        private List<KeyValuePair<string, string>> units;
        private bool hasUnsigned;

        private List<PlcFunctionBlockLoopUp> lookUpTable;
        private List<PlcFunctionBlockInterpolation> interpolationTable;
        private PlcFunctionBlockReadModbus readModbusList;
        private PlcFunctionBlockWriteModbus writeModbusList;
        private PlcRegisterEntryWrapper registerWrapper;

        private int id;
        private bool enabledInput;
        /// <summary>
        /// Starts at -10 and changes only through Sequence_ID.
        /// </summary>
        private int sequence_id;

        /// <summary>
        /// Shared by every instance. The one-argument constructor takes the next value from it.
        /// </summary>
        private static int Counter;
        /// <summary>
        /// Uses the counter's current value as the ID, then increments it. The main constructor may
        /// push the counter further.
        /// </summary>
        public PlcEntryWrapper(plcEntry entry, bool enableInput)
            : this(entry, Counter++, enableInput)
        {
        }
	    
        /// <summary>
        /// Starts true but is always overwritten in the constructor from entry.defaultIsSignBlock.
        /// </summary>
        bool unsigned=true;  
        public PlcEntryWrapper(plcEntry entry, int ID, bool enableInput){
            sequence_id = -10;
            // Input and Output blocks never get the enable pin shown, whatever the caller asks
            // for.
            this.enabledInput = enableInput && entry.type != plcEntryType.Input && entry.type != plcEntryType.Output;
            this.properties = new List<KeyValuePair<string, object>>();
            this.units = new List<KeyValuePair<string, string>>();
            // Only the first element of Items2 decides the table type, so Items2 must have at
            // least one element when it is non-null. At most one of these four checks matches for
            // a given element.
            if (entry.Items2!=null && entry.Items2[0] is plcLookUp)
            {
                lookUpTable = new List<PlcFunctionBlockLoopUp>();
                new PlcFunctionBlockLoopUp();
            }
            if (entry.Items2!=null && entry.Items2[0] is plcInterpolation)
            {
                interpolationTable = new List<PlcFunctionBlockInterpolation>();
            }
            if (entry.Items2!=null && entry.Items2[0] is plcReadModbus)
            {
                readModbusList = new PlcFunctionBlockReadModbus();
            }
            if (entry.Items2 != null && entry.Items2[0] is plcWriteModbus)
            {
                writeModbusList = new PlcFunctionBlockWriteModbus();
            }
            // Example: with Counter at 5, an explicit ID of 8 sets Counter to 9, while an ID of 3
            // leaves it at 5.
            this.id = ID;
            // Keeps the shared counter ahead of explicitly given IDs so later auto-numbered
            // wrappers start past them. The counter moves whenever it is not already past the ID.
            if(PlcEntryWrapper.Counter <= id){
                PlcEntryWrapper.Counter = id+1;
            }

            this.entry = entry;
            this.validInputPins = new List<plcPin>();
            this.validOutputPins = new List<plcPin>();
            this.inputDynamicPins = new List<plcDynamicPinBlock>();
            this.outputDynamicPins = new List<plcDynamicPinBlock>();
            this.dynamicPins = new List<KeyValuePair<string, int>>();
            
            // The test uses an exact type match, so only plcDynamicPinBlock itself is collected
            // and plain pins are skipped. Pins are built later by setPins.
            if(entry.Items != null)
                foreach (Object obj in entry.Items)
                    if (obj.GetType() == typeof(plcDynamicPinBlock))
                        this.inputDynamicPins.Add((plcDynamicPinBlock)obj);
                    
            
            if (entry.Items1 != null)
                foreach (Object obj in entry.Items1)
                    if (obj.GetType() == typeof(plcDynamicPinBlock))
                        this.outputDynamicPins.Add((plcDynamicPinBlock)obj);


            // Double properties store their integer default, which is already in scaled form.
            // String properties store their default text. Any other Items2 element adds no
            // property.
            if(this.entry.Items2!=null)
                foreach (Object property in this.entry.Items2)
                {
                    if (property is plcDoubleProperty)
                    {
                        plcDoubleProperty p = property as plcDoubleProperty;
                        int def = p.@default;
                        properties.Add(new KeyValuePair<string, object>(p.id, def));
                    }
                    else if(property is plcStringProperty){
                        plcStringProperty p=property as plcStringProperty;
                        string str=p.defaultText;
                        properties.Add(new KeyValuePair<string, object>(p.id, str));
                    }
                }
            // For indexed lists the stored default is a value to look up in the list's index
            // array, not a position. getPropertyForDisplay turns it into text.
            if (entry.indexList != null)
            {
                foreach (plcIndexedList list in entry.indexList)
                {
                    int def = list.@default;
                    properties.Add(new KeyValuePair<string, object>(list.id, def));
                }
            }
            if (entry.constantDecimalList != null)
            {
                foreach (plcIndexedList list in entry.constantDecimalList)
                {
                    int def = list.@default;
                    properties.Add(new KeyValuePair<string, object>(list.id, def));
                }
            }

            // hasUnsigned is only ever set here, so it stays false unless the entry uses sign.
            if (entry.useSign)
            {
                hasUnsigned = true;
            }
            this.unsigned = !entry.defaultIsSignBlock;

            // Only labels that name a property become units. Every other Symbol element is
            // ignored.
            if (entry.Symbol != null)
            {
                foreach (object b in entry.Symbol)
                {
                    if (b is plcLabel)
                    {
                        plcLabel lab = b as plcLabel;
                        
                        if (lab.Property != null)
                        {
                            units.Add(new KeyValuePair<string, string>(lab.Property, lab.Text));
                        }
                    }
                }
            }

        }
      
        public int numberOfDynamicInputPins{get{return this.inputDynamicPins.Count;}}
        public int numberOfDynamicOutputPins{get{return this.outputDynamicPins.Count;}}
        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0 to numberOfDynamicInputPins -
        /// 1.
        /// </summary>
        public plcDynamicPinBlock getDynamicInputBlock(int blockIndex){return this.inputDynamicPins[blockIndex];}
        public plcDynamicPinBlock getDynamicOutputBlock(int blockIndex){return this.outputDynamicPins[blockIndex];}

        /// <summary>
        /// Fixed pins come first, then each group's pins in the order of pairs. The lists are never
        /// cleared, so calling this, or setPins(), twice duplicates pins. Example: pair ("IN", 3)
        /// appends IN1, IN2 and IN3 to the list the group belongs to.
        /// </summary>
        public void setPins(List<KeyValuePair<string, int>> pairs)
        {
            this.setPins();
            
            bool isInput = false;
            this.dynamicPins = pairs;
            plcDynamicPinBlock b = null;
            foreach (KeyValuePair<string, int> pair in pairs)
            {
                // A dynamic block is looked up by label, first among input items and then among
                // output items. If the label matches nothing, b holds the last output dynamic block
                // scanned, or stays null when there is none, and that null fails at b.label.
                b = null;
               
                //trij po input pinach prvo
               if (this.entry.Items != null)
                    foreach (Object obj in this.entry.Items)
                    {
                        if (obj.GetType() == typeof(plcDynamicPinBlock))
                        {
                            b = (plcDynamicPinBlock)obj;
                            if (b.label.Equals(pair.Key))
                            {
                                isInput = true;
                                break;
                            }
                        }
                    }
                // After a full scan with no match, b would still hold the last input block looked
                // at. Clearing it lets the output scan run.
                if (b != null && !b.label.Equals(pair.Key)) b = null;


               //ako ne nadje pin onda trij u output pinovima
                if (this.entry.Items1 != null && b == null)
                    foreach (Object obj in this.entry.Items1)
                    {
                        if (obj.GetType() == typeof(plcDynamicPinBlock))
                        {
                            b = (plcDynamicPinBlock)obj;
                            if (b.label.Equals(pair.Key))
                            {
                                isInput = false;
                                break;
                            }
                        }
                    }
               // The new pins go to the list of the side where the group was found. isInput is set
               // only when a label matches.
               List<plcPin> listOfPins;
               if(isInput)listOfPins=this.validInputPins;
               else listOfPins=this.validOutputPins;

                // A count of zero or less adds no pins for that group.
                for (int i = 0; i < pair.Value; i++)
                {
                    plcPin newPin = new plcPin();
                    newPin.label = this.getDynamicPinStringName(b.label, i);
                    newPin.type = b.type;
                    listOfPins.Add(newPin);
                }
            }
        }

        /// <summary>
        /// The enable pin is added first, so when it is shown it takes input index 0. Only exact
        /// plcPin items are copied, so dynamic blocks are skipped. The same plcPin objects from the
        /// entry are added, not new ones.
        /// </summary>
        public void setPins()
        {
            // If the block has an Enable input pin, then add it
            if (this.enabledInput)
            {
                plcPin pin = new plcPin();
                pin.label = DriveSupport.INPUT_ENABLE_PIN_NAME;
                pin.type = plcPinType.Logical;
                this.validInputPins.Add(pin);
            }
            
            if(this.entry.Items!=null)
                foreach (Object obj in this.entry.Items){
                    if (obj.GetType() == typeof(plcPin))
                    {   plcPin pin = (plcPin)obj;
                        this.validInputPins.Add(pin);
                    }
                }
            if (this.entry.Items1 != null)
                foreach (Object obj in this.entry.Items1)
                {
                    if (obj.GetType() == typeof(plcPin))
                    {
                        plcPin pin = (plcPin)obj;
                        this.validOutputPins.Add(pin);
                    }
                }
        }

        /// <summary>
        /// Removes every pin of the named group, label1 up to label&lt;maxNumPins&gt;, then adds
        /// numberOfPins pins back in their place and records the new count in dynamicPins.
        /// Both entry.Items and entry.Items1 must be non-null here, and the label must match a
        /// group, otherwise pinBlock stays null.
        /// </summary>
        public void changeNumberOfPins(int numberOfPins, string on)
        {
            plcDynamicPinBlock pinBlock=null;
            bool isItInput=false;
            // This loop has no break, so if several input groups share the label the last one
            // wins. Input groups are searched before output groups.
            foreach (Object obj in this.entry.Items)
            {
                if (obj.GetType() == typeof(plcDynamicPinBlock))
                {
                    plcDynamicPinBlock addedPin = (plcDynamicPinBlock)obj;
                    if (addedPin.label.Equals(on))
                    {
                        pinBlock= addedPin; isItInput = true;
                    }
                }
            }
            if (pinBlock==null)
                foreach (Object obj in this.entry.Items1)
                {
                    if (obj.GetType() == typeof(plcDynamicPinBlock))
                    {
                        plcDynamicPinBlock addedPin = (plcDynamicPinBlock)obj;
                        if (addedPin.label.Equals(on))
                        {
                            pinBlock = addedPin; isItInput = false;
                        }
                    }
                }

            List<plcPin> listOfPins;
            if (isItInput) listOfPins = this.validInputPins;
            else listOfPins = this.validOutputPins;

            // insertAt remembers where the first pin of the group sat, so the resized group keeps
            // its place. Example: inputs [EN, IN1, IN2, R] resized to 3 become [EN, R], then [EN,
            // IN1, IN2, IN3, R].
            int insertAt = -1;
            for (int i = 0; i < listOfPins.Count; i++)
            {
                // Only names with suffixes 1 to maxNumPins are recognised, so a pin with a higher
                // suffix would remain.
                for (int j = 0; j < pinBlock.maxNumPins; j++)
                {
                    string pinName = this.getDynamicPinStringName(pinBlock.label, j);
                    if (listOfPins[i].label.Equals(pinName))
                    { 
                        if (insertAt < 0) insertAt = i;
                        listOfPins.RemoveRange(i,1);
                        // RemoveRange shifts later pins down by one. Stepping i back makes the pin
                        // that moved into slot i get checked.
                        i--;
                        break;
                    }
                }
            }
            // If the group had no pins yet, the new pins are appended at the end of the list.
            if (insertAt < 0) insertAt = listOfPins.Count;
            for (int k = 0; k < numberOfPins; k++)
            {
                plcPin newPin = new plcPin();
                newPin.label = this.getDynamicPinStringName(pinBlock.label, k);
                newPin.type = pinBlock.type;
                listOfPins.Insert(insertAt + k, newPin);
            }
            bool counted = false;
            // Every record with the label is updated. A new record is added only when none exists.
            for (int k = 0; k < this.dynamicPins.Count; k++)
            {
                if (this.dynamicPins[k].Key.Equals(pinBlock.label))
                {
                    this.dynamicPins[k] = new KeyValuePair<string, int>(pinBlock.label, numberOfPins);
                    counted = true;
                }
            }
            if (!counted)
                this.dynamicPins.Add(new KeyValuePair<string, int>(pinBlock.label, numberOfPins));

        }


        public plcEntry PlcEntry{get{return this.entry;}}
        public List<plcPin> ValidInputPins { get { return this.validInputPins; } }
        public List<plcPin> ValidOutputPins { get { return this.validOutputPins; } }
        public List<KeyValuePair<string, int>> DynamicPins { get { return this.dynamicPins; } }
        /// <summary>
        /// Matches group labels such as IN, not generated names such as IN1. Only groups recorded
        /// in dynamicPins count.
        /// </summary>
        public bool isDynamicPin(string pinName)
        {
            foreach (KeyValuePair<string, int> pair in this.dynamicPins)
            {
                if (pair.Key.Equals(pinName))
                    return true;
            }
            return false;
            
        }
        /// <summary>
        /// Numbering is one-based: ("IN", 0) gives "IN1" and ("IN", 2) gives "IN3".
        /// </summary>
        public string getDynamicPinStringName(string pinName, int pinIndex)
        {
            return pinName + (pinIndex + 1).ToString();
        }

        /// <summary>
        /// Returns the position of the first pin with that label, or -1 when none matches. The same
        /// holds for getInputPinIndex.
        /// </summary>
        public int getOutputPinIndex(string pinName)
        {
            for (int i = 0; i < this.validOutputPins.Count; i++)
            {
                if (this.validOutputPins[i].label.Equals(pinName))
                    return i;
            }
            return -1;
        }

        public int getInputPinIndex(string pinName)
        {
            for (int i = 0; i < this.ValidInputPins.Count; i++)
            {
                if (this.ValidInputPins[i].label.Equals(pinName))
                    return i;
            }
            return -1;

        }

        /// <summary>
        /// The enable pin counts as 1 when the entry declares it, even if it is not shown. After
        /// that come recorded group counts, then fixed pins in Items and Items1, each counting 1.
        /// Unknown names return -1. A label that is both a group and a fixed pin reports the group
        /// count.
        /// </summary>
        public int GetPinCount(string pinName)
        {
            if (pinName.Equals(DriveSupport.INPUT_ENABLE_PIN_NAME) && this.HasEnabledInput)
            {
                return 1;
            }

            foreach (KeyValuePair<string, int> pair in dynamicPins)
            {
                if (pair.Key.Equals(pinName))
                    return pair.Value;
            }

            if (this.entry.Items != null)
            {
                foreach(Object obj in this.entry.Items)
                    if (obj is plcPin && ((plcPin)obj).label.Equals(pinName))
                        return 1;
            }
            if (this.entry.Items1 != null)
            {
                foreach (Object obj in this.entry.Items1)
                    if (obj is plcPin && ((plcPin)obj).label.Equals(pinName))
                        return 1;
            }
            return -1;

        }

        
        /// <summary>
        /// Returns the same list object as DynamicPins.
        /// </summary>
        public List<KeyValuePair<string, int>>  getDynamicPins{ get { return this.dynamicPins; } }
        public int ID{get{return this.id;}}

        /// <summary>
        /// This flag is read only while setPins builds the lists. Changing it afterwards does not
        /// add or remove the enable pin.
        /// </summary>
        public bool EnabledInputShown { get { return enabledInput; } set { enabledInput = value; } }
        public bool HasEnabledInput { get { return entry.InputEnablePin; } }

        public plcEntryType BlockType { get { return this.entry.type; } }

        /// <summary>
        /// Scales a displayed number to the stored integer. Example: with 2 decimal places, 12.345
        /// becomes 1234.5, which Math.Round rounds to even, giving 1234. An unknown id changes
        /// nothing. A known id requires Items2 to be non-null.
        /// </summary>
        public void SetPropertyFromDisplayFormat(string id, double value){
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i].Key.Equals(id))
                {
                    int decimalPlaces = 0;
                    // Decimale formatnut
                    foreach (Object obj in this.entry.Items2)
                    {
                        if (obj is plcDoubleProperty)
                        {
                            plcDoubleProperty property = obj as plcDoubleProperty;
                            if (property.id == id)
                            {
                                decimalPlaces = property.decimalPlaces;
                            }
                        }
                    }
                    properties.RemoveRange(i, 1);
                    properties.Add(new KeyValuePair<string, object>(id, (int)Math.Round(value * Math.Pow(10.0, decimalPlaces))));
                    break;
                }
            }
        }
        /// <summary>
        /// Stores the value as given, with no scaling. There is no break: the re-appended pair is
        /// met again at the last index and re-added there, so the loop still ends, with the pair at
        /// the end.
        /// </summary>
        public void SetPropertyInternalValue(string id, object value)
        {
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i].Key.Equals(id))
                {
                    properties.RemoveRange(i, 1);
                    properties.Add(new KeyValuePair<string, object>(id, value));
                }
            }
        }
        /// <summary>
        /// Returns the stored object, or a boxed -1 when the id is unknown, so callers can cast the
        /// result to int either way.
        /// </summary>
        public object getPropertyInternalValue(string id)
        {
            foreach (KeyValuePair<string, object> pair in properties)
                if (pair.Key.Equals(id))
                    return pair.Value; 
            return -1;
        }
        /// <summary>
        /// Looks up by position in properties, which the set methods reorder. Any out-of-range
        /// position returns -1 through the catch.
        /// </summary>
        public object getPropertyInternalValue(int id)
        {
            try
            {
                return properties[id].Value;
            }
            catch
            {
                return -1;
            }
            
            
        }
        /// <summary>
        /// Tries indexed-list text first, then constant-list text, and otherwise formats the stored
        /// number. Example: stored 1234 with 2 decimal places prints as 12.34, using the current
        /// culture's separator. Returns "ERROR" for an unknown id.
        /// </summary>
        public string getPropertyForDisplay(string id){
            foreach (KeyValuePair<string, object> pair in properties){
                if(pair.Key.Equals(id)){
                    int decimalPlaces = 0;

                    if (entry.indexList != null)
                    {
                        foreach (plcIndexedList b in entry.indexList)
                        {
                            if (b.id == id)
                            {
                                // The cast requires the stored value to be a boxed int. If the
                                // value is not in the index array, the method falls through to
                                // number formatting.
                                int selected = (int)getPropertyInternalValue(id);
                                plcIndexedList ll = b;
                                for (int i = 0; i < ll.index.Length; i++)
                                {
                                    if (selected == ll.index[i])
                                    {
                                        return ll.text[i];
                                    }
                                }
                            }
                        }
                    }
                    // Decimale formatnut
                    if (this.entry.Items2 != null)
                    foreach (Object obj in this.entry.Items2)
                    {
                        if (obj is plcDoubleProperty)
                        {
                            plcDoubleProperty property = obj as plcDoubleProperty;
                            if (property.id==id)
                            {
                                decimalPlaces = property.decimalPlaces;
                            }
                        }
                    }
                    if (entry.constantDecimalList != null)
                    {
                        // Indexovani brojevi, ali i podesavanje decimala
                        foreach (plcIndexedList b in entry.constantDecimalList)
                        {
                            if (b.id == id)
                            {
                                int selected = (int)getPropertyInternalValue(id);
                                plcIndexedList ll = b;
                                for (int i = 0; i < ll.index.Length; i++)
                                {
                                    if (selected == ll.index[i])
                                    {
                                        return ll.text[i];
                                    }
                                }
                                
                            }
                        }
                    }


                    // Broj koji se pretvara u decimalni
               
                    string str = "";
                    // Values that are neither int nor string display as an empty string.
                    if (pair.Value is int)
                    {
                        str = string.Format("{0:F" + decimalPlaces + "}", ((int)pair.Value)/ Math.Pow(10.0, decimalPlaces));
                    }
                    else if (pair.Value is string)
                    {    str = (string)pair.Value; }
                    return str;
                    
                }
            }
            return "ERROR";
        }
        public int Sequence_ID { get { return sequence_id; } set { sequence_id = value; } }

        public PlcRegisterEntryWrapper RegisterWrapper { get { return registerWrapper; } set { registerWrapper = value; } }

        /// <summary>
        /// Settable, unlike HasUnsignedBlock, which only reflects entry.useSign from construction.
        /// </summary>
        public bool UnsignedBlock { get { return unsigned; } set { unsigned = value; } }
        public bool HasUnsignedBlock { get { return hasUnsigned; } }

        public List<PlcFunctionBlockLoopUp> LookUpList {get {return lookUpTable;} set {lookUpTable = value;} }

        public List<PlcFunctionBlockInterpolation> InterpolationList { get { return interpolationTable; } set { interpolationTable = value; } }

        public PlcFunctionBlockReadModbus ReadModbusList { get { return readModbusList; } set { readModbusList = value; } }
        public PlcFunctionBlockWriteModbus WriteModbusList { get { return writeModbusList; } set { writeModbusList = value; } }

        /// <summary>
        /// Returns the lookup block's maxLength, or -1 when the first Items2 element is not a
        /// plcLookUp.
        /// </summary>
        public int MaximumNumberOfLookup 
        {
            get
            {
                if (this.entry.Items2!=null && this.entry.Items2[0] is plcLookUp)
                {
                    return ((plcLookUp)this.entry.Items2[0]).maxLength;
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns the first matching label's text, or an empty string when the property has no
        /// label.
        /// </summary>
        public string getUnit(string propID)
        {
            String unit = "";
            foreach(KeyValuePair<string, string> pair in units){
                if (pair.Key.Equals(propID))
                {
                    unit = pair.Value;
                    break;
                }
            }
            return unit;
        }
    }
}
