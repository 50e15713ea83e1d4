using System;
using System.Collections.Generic;
using Antlr.Runtime;

namespace DriveSupport
{
    /* 
     * This class converts the element from palette into an entity in the plc pad.
     * There is a one-to-one mapping between entities in the Plc pad and the blocks on the 
     * Palette. This class does not keep track of the connectors that link up the entities.
    */
    public class PlcContainerFunctionBlock:IPlcEvaluator
    {
        #region variables

        private PlcEntryWrapper entryBlock;
		private List<KeyValuePair<String, String>> linksToOutputs;
        /// <summary>
        /// Each block owns 20 logic slots and 20 data slots for its script. Script variable indexes
        /// must be 0 to 19, or the array access throws IndexOutOfRangeException.
        /// </summary>
        private const int SIMULATION_SIZE = 20;
		private bool[] logicArray;
		private int[] dataArray;
        private PlcContainer container;
        private int[] outputPinValue;
        private int[] inputPinValue;
        private String[] outputPinNames;
        private String[] inputPinNames;
        private String[] disconnectPinNames;
        private List<List<PlcContainerFunctionBlock>> outputPins;
        private List<PlcContainerFunctionBlock> inputPins;

        public delegate void OutputPinValueChanged(PlcContainerFunctionBlock block, String pinName, int value);
        // this is an event to be signalled whenever the evaluator assigns a value for which an event exists.
        public event OutputPinValueChanged OutputPinValueChange;

        #endregion


		#region constructor

        /*
         * Constructor to wrap the outside entry into an internal entry.
         * Internal entry is part of a PLCContainer
         * while the outsideentry is part of the Palette
         * We need a difference because there will be instances of the same sign trhoughout the program. 
         * make sure that you give a copy of the entry to this conatiner instead of the actual instance from the palette.
         */
        public PlcContainerFunctionBlock(PlcEntryWrapper entry)
        {
		    // The entry is kept as given and not copied here. Blocks made from the same palette
		    // entry share its state unless the caller passes in a copy.
		    this.entryBlock = entry;
		    this.logicArray = new bool[SIMULATION_SIZE];
		    this.dataArray = new int[SIMULATION_SIZE];
		
            //initialize memory for the output pins
            outputPins = new List<List<PlcContainerFunctionBlock>>();
            // With no valid output pins, outputPinNames and outputPinValue stay null and
            // outputPins stays empty. Members that walk outputPinNames need at least an empty pin
            // list.
            if (entry.ValidOutputPins != null)
            {
                outputPinNames = new String[entryBlock.ValidOutputPins.Count];
                outputPinValue = new int[outputPinNames.Length];
                for (int i = 0; i < entryBlock.ValidOutputPins.Count; ++i)
                {
                    outputPinNames[i] = entryBlock.ValidOutputPins[i].label;
                    // Each output pin starts with a null slot, meaning unconnected. The
                    // destination list is only created when the first connector is added.
                    outputPins.Add(null);
                }
            }
            //initialize memory for the input pins
            inputPins = new List<PlcContainerFunctionBlock>();
            linksToOutputs = new List<KeyValuePair<string,string>>();
            if (entry.ValidInputPins != null)
            {
                inputPinNames = new String[entryBlock.ValidInputPins.Count];
                inputPinValue = new int[inputPinNames.Length];
                for (int i = 0; i < entryBlock.ValidInputPins.Count; ++i)
                {
                    inputPinNames[i] = entryBlock.ValidInputPins[i].label;
                    // Each input pin gets a placeholder link ("", "") so the list stays
                    // index-aligned with inputPinNames and inputPins.
                    linksToOutputs.Add(new KeyValuePair<string, string>("", ""));
                    inputPins.Add(null);
                }
            }
            // This is sized from inputPins, so it is an empty array rather than null when the
            // entry has no input pins. inputPinNames stays null in that case.
            inputPinValue = new int[inputPins.Count];
        }
		#endregion

		#region simulation interface methods.
        /****
         * Forse clean the memory allocated for logic and data variables
         */
        public void CleanMemory()
        {
            // New arrays reset every logic slot to false and every data slot to 0.
            logicArray= new bool[SIMULATION_SIZE];
            dataArray = new int[SIMULATION_SIZE];
        }

        /*
         * Add a conenction from each of the output pins
         * In PLC a pin is alwys at the source of the electrical flow. 
         * Hence there is a one to many relationship between each pin and the pins it connects to.
         * These connections are stored at the source block only. To retreive the connected blocks from the destination, 
         * one has to search.
         * We store at the source because, we are emulating the way a circuit behaves with digital values. 
         * Infact, the simulation checks at every clock-tick whether the value of each pin. The simulation engine
         * will normally determine the value to be placed at each pin based on the parameters, the logic and the 
         * operations in the block. Once determined, these values are copied onto the other blocks that connect from each of the 
         * out-pins. 
        */

        /// <summary>
        /// To indicate that the output-pin fromPin is connected to the block in the PLC Pad, "outputTo"
        /// </summary>
        /// <param name="outputTo"></param>
        /// <param name="fromPin"></param>
        public void addOutput(PlcContainerFunctionBlock outputTo, plcPin fromPin) 
        {
            int index = -100;

            for (int i = 0; i < entryBlock.ValidOutputPins.Count; ++i)
            {
                if (fromPin.label.Equals(entryBlock.ValidOutputPins[i].label))
                {
                    index = i;
                }
            }

            // Null marks an unconnected output pin. isValid and inValidSource report a null slot
            // as a failure.
            if (outputPins[index] == null)
            {
                outputPins[index] = new List<PlcContainerFunctionBlock>();
            }
            // The same destination block is stored only once per output pin, even if it is wired
            // twice.
            if (!outputPins[index].Contains(outputTo))
            {
                outputPins[index].Add(outputTo);
            }
        }
        /// <summary>
        /// To indicate that the input-pin "onToPin" is connected to the block in the PLC Pad, "inputFrom"
        /// </summary>
        /// <param name="inputFrom"></param>
        /// <param name="fromPin"></param>
        /// <param name="onToPin"></param>
        public void addInput(PlcContainerFunctionBlock inputFrom, plcPin fromPin, plcPin onToPin)
        {
            int index = -100;

            for (int i = 0; i < entryBlock.ValidInputPins.Count; ++i)
            {
                if (onToPin.label.Equals(entryBlock.ValidInputPins[i].label))
                {
                    index = i;
                }
            }
            // The pair is (this input pin label, source output pin label). getLinkedOutputPinName
            // uses it to know which of the source's outputs to read.
            this.linksToOutputs[index] = new KeyValuePair<string, string>(onToPin.label,fromPin.label);
            this.inputPins[index] = inputFrom;
            
        }

        /// <summary>
        /// Called when the connector, which connects the output-pin "offPin" to the destination "this"
        /// is deleted from the PLC-pad.
        /// </summary>
        /// <param name="outputTo"></param>
        /// <param name="offPin"></param>
        public void removeOutput(PlcContainerFunctionBlock outputTo, plcPin offPin)
        {
            int index = -100;

            for (int i = 0; i < entryBlock.ValidOutputPins.Count; ++i)
            {
                if (offPin.label.Equals(entryBlock.ValidOutputPins[i].label))
                {
                    index = i;
                }
            }

            // This removes only outputTo, or every destination when outputTo is null, as for a pin
            // that is enabled again. An emptied list goes back to null.
            if (outputPins[index] != null)
            {
                if (outputTo == null)
                    outputPins[index].Clear();
                else
                    outputPins[index].Remove(outputTo);
                if (outputPins[index].Count == 0)
                {
                    outputPins[index] = null;
                }
            }
            
        }

        /*
         * Since the source block has the information about the destinations, when deleting 
         * a connection it is only necessary to delete the connection from one side.
         * We delete the connection from the soutce side during the simulation, this event delates
         * the connection from the input side of the destination block. There is no other use to 
         * this method.
         */

        /// <summary>
        /// Called when the block is deleted from the PLC-Pad. When a block is deleted, all 
        /// the outgoing-connections from that block is also deleted. this method is incharge of 
        /// removing the links from the destination side.
        /// </summary>
        /// <param name="block"></param>
        public void deleteInput(PlcContainerFunctionBlock block)
        {
            for (int i = 0; i < this.inputPins.Count; ++i)
            {
                if (inputPins[i] != null)
                {
                    if (inputPins[i].Equals(block))
                    {
                        inputPins[i] = null;
                    }
                }
            }            
        }

        /// <summary>
        /// Called during the deletion of the block. this removes the pin connection from the
        /// source side. This doesnt really have to be invoked during the simulation 
        /// since the removeInput opeation automatically removes the connections from the source side.
        /// </summary>
        /// <param name="block"></param>
        public void deleteOutput(PlcContainerFunctionBlock block)
        {
            for (int i = 0; i < this.outputPins.Count; ++i)
            {
                if (outputPins[i] != null)
                {
                    for (int j = 0; j < outputPins[i].Count; ++j)
                    {
                        if (outputPins[i] != null)
                        {
                            if (outputPins[i][j].Equals(block))
                            {
                                this.outputPins[i].RemoveRange(j, 1);
                                // RemoveRange shifts the later items down by one. Stepping j back
                                // makes the loop test the item that moved into slot j.
                                --j;
                            }
                        }
                    }
                    // An emptied list goes back to null so it looks the same as a pin that was
                    // never connected.
                    if (outputPins[i].Count == 0)
                    {
                        outputPins[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// To be called when the input-pins, "offPin" of this input block is deleted from the PLC-pad.
        /// </summary>
        /// <param name="offPin"></param>
        public void removeInput(plcPin offPin)
        {
            int index = -100;

            for (int i = 0; i < entryBlock.ValidInputPins.Count; ++i)
            {
                if (offPin.label.Equals(entryBlock.ValidInputPins[i].label))
                {
                    index = i;
                }
            }

            inputPins[index] = null;
            
        }

        #endregion

		#region public properties
        /// <summary>
        /// Returns true is the enable input pin is connected to a source.
        /// </summary>
        public Boolean IsInputPinConnected
        {
            get
            {
                // if the block does not have an enable input.
            
                if(!this.Wrapper.HasEnabledInput)
                return false;

                //if the block has an enable input and it does not have a source connection
                if(inputPins[this.Wrapper.getInputPinIndex(DriveSupport.INPUT_ENABLE_PIN_NAME)]==null)
                    return false;
                
                // if everything is ok.

                return true;
            }
        }

        /// <summary>
        ///  Returns the list of all connections at the output-pins
        /// </summary>
        public List<List<PlcContainerFunctionBlock>> OutputPins
        {
            get 
            {
                return this.outputPins;
            }
        }

        /// <summary>
        ///  Returns the list of all connections at the input-pins.
        /// </summary>
        public List<PlcContainerFunctionBlock> InputPins
        {
            get 
            {
                return this.inputPins;
            }
        }

        /// <summary>
        /// This method verifies whether all the input-pins are connected to a source. if not it returns 
        /// false. The names of the failed pins are stored in the errorblock parameter.
        /// </summary>
        /// <param name="errorblock"></param>
        /// <returns></returns>
        public bool inValidSource(out PlcContainerFunctionBlock errorblock)
        {
            bool validSource = true;
            int errorindex = 0;

            // The result is a fresh block for the same entry. It only carries the names of the
            // failing pins for the caller.
            errorblock = new PlcContainerFunctionBlock(this.entryBlock);
            errorblock.disconnectPinNames = new string[inputPins.Count + outputPins.Count];

            if (Wrapper.PlcEntry.type != plcEntryType.Function && !Wrapper.RegisterWrapper.IsValid)
            {
                // A register block with an invalid register is reported by a single empty name,
                // and the pin checks are skipped.
                errorblock.disconnectPinNames[errorindex++] = "";
                validSource = false;
                return validSource;
            }
                       
            if (this.inputPins.Count != 0)
            {

                for (int i = 0; i < inputPins.Count; ++i)
                {
                    // if the block does not have an enable input
                    if (!this.Wrapper.HasEnabledInput || i != this.Wrapper.getInputPinIndex(DriveSupport.INPUT_ENABLE_PIN_NAME))
                    {

                        if (inputPins[i] == null)
                        {
                            errorblock.disconnectPinNames[errorindex++] = this.inputPinNames[i];
                            validSource = false;
                        }
                    }
                }
            }

            if (this.outputPins.Count != 0)
            {
                int index = 0;
                foreach (List<PlcContainerFunctionBlock> op in this.outputPins)
                {
                    bool foundOutput=false;
                    if (op != null)
                    {
                        foreach (PlcContainerFunctionBlock onelink in op)
                        {
                            // An output pin may feed at most one block of type Output. A second
                            // one is reported as an error.
                            if (onelink.Wrapper.PlcEntry.type == plcEntryType.Output)
                            {
                                if (!foundOutput)
                                {
                                    foundOutput = true;
                                }
                                else
                                {
                                    errorblock.disconnectPinNames[errorindex++] = this.outputPinNames[index];
                                    validSource = false;
                                }
                            }
                        }
                    }
                    else 
                    {
                        // An output pin with no connector at all is also a failure.
                        errorblock.disconnectPinNames[errorindex++]=this.outputPinNames[index];
                        validSource = false;
                    }
                    ++index;
                }
            }

            return validSource;
        }

        /// <summary>
        /// This method verifies whether all the input-pins are connected to a source. if not it returns 
        /// false. 
        /// </summary>
        /// <returns></returns>
        public bool isValid()
        {
            // Same rules as inValidSource, but this stops at the first failure and collects no
            // names.
            if (Wrapper.PlcEntry.type != plcEntryType.Function && !Wrapper.RegisterWrapper.IsValid)
                return false;


            if (this.inputPins.Count != 0)
            {

                for (int i = 0; i < inputPins.Count; ++i)
                {
                    // if the block does not have an enable input
                    if (!this.Wrapper.HasEnabledInput || i != this.Wrapper.getInputPinIndex(DriveSupport.INPUT_ENABLE_PIN_NAME))
                    {

                        if (inputPins[i] == null)
                        {
                            return false;
                        }
                    }
                }
            }

            if (this.outputPins.Count != 0)
            {
                foreach (List<PlcContainerFunctionBlock> op in this.outputPins)
                {
                    bool foundOutput = false;
                    if (op != null)
                    {
                        foreach (PlcContainerFunctionBlock onelink in op)
                        {
                            if (onelink.Wrapper.PlcEntry.type == plcEntryType.Output)
                            {
                                if (!foundOutput)
                                {
                                    foundOutput = true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the wrapper to access the block data.
        /// </summary>
        public PlcEntryWrapper Wrapper
        {
            get
            {
                return this.entryBlock;
            }
        }
        #endregion

        #region link lookup methods

        /// <summary>
        /// Returns the output-pin connected to the pin "inputPinName"
        /// </summary>
        /// <param name="inputPinName"></param>
        /// <returns></returns>
        public String getLinkedOutputPinName(String inputPinName) 
        {
            foreach (KeyValuePair<String, String> linkpair in this.linksToOutputs)
            {
                if(linkpair.Key.Equals(inputPinName))
                {
                    // The first entry whose input label matches wins. Returns null when the label
                    // is not linked.
                    return linkpair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the index on the list of output-pins which stores the connection for pin "inputPinName"
        /// </summary>
        /// <param name="inputPinName"></param>
        /// <returns></returns>
        public int linkOutputIndex(String inputPinName)
        {
            for (int i = 0; i < this.linksToOutputs.Count; ++i) 
            {
                if (this.linksToOutputs[i].Key.Equals(inputPinName))
                    return i;
            }
            // Returns -1 when no input pin with that label exists.
            return -1;
        }


        #endregion

        #region IPlcEvaluator implementation
        public Int16 Simulate()
        {
            // Locking on the block stops two threads from running this block's script at once. The
            // script text is lexed and parsed again on every call.
            lock (this)
            {
                ANTLRStringStream input = new ANTLRStringStream(Wrapper.PlcEntry.simulationProperties);
                PlcAntlrLexer lexer = new PlcAntlrLexer(input);
                CommonTokenStream tokens = new CommonTokenStream(lexer);
                PlcAntlrParser parser = new PlcAntlrParser(tokens);

                parser.SetEvaluator(this);
                // The parser result is narrowed to Int16, so only its low 16 bits are kept.
                return (Int16)parser.processed_value();
            }
        }

        public void ClockTick()
        {

            // there is no simulation at the clock for this block.
            if (this.Wrapper.PlcEntry.simulationClockTick == null)
            {
                return;
            }

            //ther eis no need for an evaluator
            if(this.Wrapper.PlcEntry.simulationClockTick == "")
                return;
            lock (this)
            {
                ANTLRStringStream input = new ANTLRStringStream(Wrapper.PlcEntry.simulationClockTick);
                PlcAntlrLexer lexer = new PlcAntlrLexer(input);
                CommonTokenStream tokens = new CommonTokenStream(lexer);
                PlcAntlrParser parser = new PlcAntlrParser(tokens);
                parser.SetEvaluator(this);
                parser.processed_value();
            }
        }
        // this assumes the the pin names are unique across both the input and output blocks. separate them if that is not the case.
        public Int32 GetValueOnOutputPin(String pinName)
        {
            // A block that is not a Function returns its register value whatever pin name is asked
            // for.
            if (this.Wrapper.PlcEntry.type != plcEntryType.Function)
                return Wrapper.RegisterWrapper.getValue();

            for (int i = 0; i < this.outputPinNames.Length; ++i)
            {
                if (outputPinNames[i].Equals(pinName))
                    return outputPinValue[i];
            }
            // An unknown pin name gives -1, which cannot be told apart from a real value of -1.
            return -1;
        }

        public void SetBoolVar(Int32 varIndex, Boolean value)
        {
            logicArray[varIndex] = value;
        }
        public void SetIntVar(Int32 varIndex, Int32 value)
        {
            dataArray[varIndex] = value;
        }

        public Boolean GetBoolVar(Int32 varIndex)
        {
            return logicArray[varIndex];
        }
        public Int32 GetIntVar(Int32 varIndex)
        {
            return dataArray[varIndex];
        }

        public Int32 GetGlobalIntVar(Int32 index)
        {
            // The container must be assigned through setContainer before the script touches
            // globals.
            return this.container.GetGlobalIntVar(index);
        }
        public void SetGlobalIntVar(Int32 index, Int32 value)
        {
            this.container.SetGlobalIntVar(index, value);
        }

        // The program is simulated on the desk without a drive, so a script reads no drive
        // parameter (0) and its writes to drive parameters go nowhere.
        public int ParamValue(int group, int param, string modifier)
        {
            return 0;
        }
        public void SetParamValue(int group, int param, string modifier, int value)
        {
        }
        public void SetParamValue(int group, int param, string modifier, string value)
        {
        }

        public int GetProperty(string name)
        {
            // the property may be read from the drive file. for such a case return internal values from here.
            return (int)Wrapper.getPropertyInternalValue(name);
        }

        // this function checks whether the pin exists in the block.
        public bool PinExists(String pinLabel)
        {
            for (int i = 0; this.inputPinNames != null && i < this.inputPinNames.Length; ++i)
            {
                if (this.inputPinNames[i].Equals(pinLabel))
                    return true;
            }
            for (int i = 0; this.outputPinNames != null && i < this.outputPinNames.Length; ++i)
            {
                if (this.outputPinNames[i].Equals(pinLabel))
                    return true;
            }
            return false;
        }

        // this function gets the value of the input pin with the label given by "pinLabel"
        public int GetInputPinValue(string pinLabel)
        {

            if (this.Wrapper.PlcEntry.type != plcEntryType.Function)
            {
                // if the block does is an unsigned block return an unsigned value.
                if (this.Wrapper.UnsignedBlock)
                {
                    // The register value is reinterpreted as 16 bits. An unsigned block turns -1
                    // into 65535, and a signed block turns 65535 into -1.
                    return (UInt16)Wrapper.RegisterWrapper.getValue();
                }
                return (Int16)Wrapper.RegisterWrapper.getValue();
            }

            for (int i = 0; i < this.inputPinNames.Length; ++i)
            {
                if (this.inputPinNames[i].Equals(pinLabel))
                {
                    // The value is pulled live from the source block's linked output pin on every
                    // read. It is not cached from an earlier tick.
                    this.inputPinValue[i] = this.inputPins[i].GetValueOnOutputPin(getLinkedOutputPinName(pinLabel));
                    // if the block does is an unsigned block return an unsigned value.
                    if (this.Wrapper.UnsignedBlock)
                    {
                        return (UInt16)this.inputPinValue[i];
                    }


                    return (Int16)this.inputPinValue[i];
                }
            }
            return -1;
        }

        public bool IsEnabled()
        {
            // The block counts as enabled when its enable pin is hidden, or shown but unconnected,
            // or connected and carrying a non-zero value.
            return (this.Wrapper.EnabledInputShown == false || (!this.IsInputPinConnected || (0 != this.GetInputPinValue(DriveSupport.INPUT_ENABLE_PIN_NAME))));
        }

        public bool IsSigned()
        {
            if (this.Wrapper.UnsignedBlock)
            {
                return false;
            }
            return true;
        }

        // this function assings the value "value" to the output pin with the label given in the first parameter.
        public void SetOutputPinValue(String pinLabel, int value, int decimalvalue)
        {
            // check for block 90 for power kW calculations
            // if Boosting, 
            if (Wrapper.PlcEntry.id == 90)
            {
                try
                {
                    // For block 90, the property at position 0 picks the scaling. A value of 1 or
                    // less multiplies by the container's gain, and anything above divides by it.
                    if ((int)this.Wrapper.getPropertyInternalValue(0) <= 1)
                    {
                        value = System.Convert.ToInt16(value * this.container.PgainForSimulation);
                    }
                    else
                    {
                        value = System.Convert.ToInt16(value / this.container.PgainForSimulation);
                    }
                }
                catch
                {
                    // Convert.ToInt16 throws when the scaled result is outside -32768 to 32767.
                    // For example, 20000 times a gain of 2 gives 40000, which throws, and the
                    // value becomes 0.
                    value = 0;
                }
            }
            // there is no debug panel, there is no output pin, hence no value
            if (Wrapper.PlcEntry.type == plcEntryType.Output)
            {
                // An Output block writes its register and reports the change under its first input
                // pin label, since it has no output pins.
                this.Wrapper.RegisterWrapper.setValue(value);
                
                // signal the event.
                if (this.OutputPinValueChange != null)
                {
                    if (Wrapper.UnsignedBlock)
                    {
                        this.OutputPinValueChange(this, this.Wrapper.ValidInputPins[0].label, (UInt16)value);
                    }
                    else
                    {
                        this.OutputPinValueChange(this, this.Wrapper.ValidInputPins[0].label, (Int16)value);
                    }
                }
                return;
            }

            int outputPinindex = 0;
            for (; outputPinindex < this.outputPinNames.Length; ++outputPinindex)
            {
                if (this.outputPinNames[outputPinindex].Equals(pinLabel))
                {
                    this.outputPinValue[outputPinindex] = value;
                    
                    // signal the event.
                    if (this.OutputPinValueChange != null)
                    {
                        try
                        {
                            if (Wrapper.UnsignedBlock)
                            {
                                this.OutputPinValueChange(this, this.outputPinNames[outputPinindex], (UInt16)value);
                            }
                            else
                            {
                                this.OutputPinValueChange(this, this.outputPinNames[outputPinindex], (Int16)value);
                            }
                        }
                        catch
                        { }
                    }
                    break;
                }
            }
            // An unknown label leaves all values unchanged and pushes nothing downstream, and a pin
            // with no connector has nothing downstream.
            if (outputPinNames.Length == outputPinindex || this.outputPins[outputPinindex] == null)
            {
                return;
            }
            // set the output to al subsequen diagnostics blocks
            // The Diagnostics blocks have no output pins, so there is no harm
            // in doing it after we have send the event for the value change.
            foreach (PlcContainerFunctionBlock link in this.outputPins[outputPinindex])
            {
                if(link.Wrapper.PlcEntry.type == plcEntryType.Output)
                {
                    if (this.Wrapper.UnsignedBlock)
                    {
                        link.SetOutputPinValue(link.Wrapper.ValidInputPins[0].label, (UInt16)value, 0);
                    }
                    else
                    {
                        link.SetOutputPinValue(link.Wrapper.ValidInputPins[0].label, (Int16)value, 0);
                    }
                }
            }
        }

        public int GetRandom(int min, int max)
        {
            // A new Random is created on each call. It is seeded from the clock, so calls made
            // close together can return the same number.
            System.Random rand = new System.Random();
            if (min <= max)
            {
                // The upper bound is exclusive, and min equal to max returns min. For example, min
                // 1 and max 4 gives 1, 2 or 3.
                return rand.Next(min, max);
            }
            // Reversed bounds return max without drawing a number.
            return max;
        }

        public void ClearOutputPins()
        {
            if (this.Wrapper.ValidOutputPins != null)
            {
                foreach (plcPin pin in this.Wrapper.ValidOutputPins)
                {
                    // Clearing goes through SetOutputPinValue, so events fire and connected Output
                    // blocks also receive 0.
                    SetOutputPinValue(pin.label, 0, 0);
                }
            }
        }

        public int GetLookup(String table, int value)
        {
            // Block 86 does linear interpolation between (Index, Value) points. The input is
            // clamped to the first and last point.
            if (this.Wrapper.PlcEntry.id == 86)
            {
                if (value < Wrapper.InterpolationList[0].Index && Wrapper.InterpolationList.Count > 0)
                    return (Wrapper.InterpolationList[0].Value);
                if (value > Wrapper.InterpolationList[Wrapper.InterpolationList.Count - 1].Index)
                    return (Wrapper.InterpolationList[Wrapper.InterpolationList.Count - 1].Value);
                float retValue = 0;

                for (int i = 0; i < Wrapper.InterpolationList.Count - 1; i++)
                {
                    if (value >= Wrapper.InterpolationList[i].Index && value <= Wrapper.InterpolationList[i + 1].Index)
                    {
                        // Example with points (0,0) and (10,100) and input 4: 100 * (4 - 0) / 10 +
                        // 0 = 40.
                        retValue = Wrapper.InterpolationList[i + 1].Value - Wrapper.InterpolationList[i].Value;
                        retValue *= (float)(value - Wrapper.InterpolationList[i].Index);
                        retValue /= (Wrapper.InterpolationList[i + 1].Index - Wrapper.InterpolationList[i].Index);
                        retValue += Wrapper.InterpolationList[i].Value;
                        break;
                    }
                }

                // The result is rounded to Int16. Convert.ToInt16 throws if it is outside the
                // 16-bit range.
                return Convert.ToInt16(retValue);
            }
            // The cast to ushort wraps negative inputs to large values. For example, -1 becomes
            // 65535 and is clamped to the last entry.
            ushort i_value = (ushort)value;
            if (i_value >= Wrapper.LookUpList.Count && Wrapper.LookUpList.Count > 0)
                return Wrapper.LookUpList[Wrapper.LookUpList.Count - 1].Value;
            return Wrapper.LookUpList[i_value].Value;
        }

        public int GetSqrtVal(int value)
        {
            uint i;
            ushort as_root;
            uint root_squared;
            // A negative input is reinterpreted as a large unsigned value. The result is always at
            // most 65535.
            uint uVal = (uint)value;
            // special cases
            if (uVal == 0)
                return (0);
            else if (uVal == 1)
                return (1);
            else
            {
                as_root = 0;
                // Tries each bit from bit 15 down and keeps it if the square does not exceed the
                // input, which builds the integer floor root. For example, 10 gives 3.
                for (i = (1 << 15); i > 0; i >>= 1)
                {
                    as_root |= (ushort)i;
                    root_squared = ((uint)as_root) * ((uint)as_root);

                    if (root_squared == uVal)        /* the exact answer is found*/
                        break;

                    else if (root_squared > uVal)    /* the answer is too large*/
                        as_root ^= (ushort)i;
                }

                return as_root;
            }
        }

        public int GetInterpolation(string table, int value)
        {
            // This indexes the interpolation list directly, with no blending between points.
            // Indexes past the end clamp to the last entry, as in GetLookup.
            ushort i_value = (ushort)value;
            if (i_value >= Wrapper.InterpolationList.Count && Wrapper.InterpolationList.Count > 0)
                return Wrapper.InterpolationList[Wrapper.InterpolationList.Count - 1].Value;
            return Wrapper.InterpolationList[i_value].Value;
        }

        #endregion

        #region helper methods
        public PlcContainer setContainer
        {
            set { this.container = value; }
        }
        #endregion
        
    }
}
