/*
 * Holds the function blocks of one PLC program built from a drive definition and keeps the pin
 * links between them consistent. It hands the blocks to a PlcCompiler for compiling and memory
 * checks, and runs a timer-driven simulation of them. isValid compiles the program and records the
 * highest block sequence number, which the simulation passes need before Simulate runs blocks in
 * sequence order. While simulating, callers feed drive status bits, button presses, parameter and
 * user-parameter values into blocks picked by their entry id, and read results back through events
 * and lookup properties. The hex display flag, input retention and the three speed parameters are
 * static, so every container shares them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Collections;
using System.Threading;
using System.Globalization;
using System.Timers;

namespace DriveSupport
{
    public class PlcContainer
    {


        //The FB Blocks on the PLC in no particular order.
        private List<PlcContainerFunctionBlock> blocks;

        //The Drive definition object
        private DriveDefinition driveDef;

        //The array of wrappers to the drive registers currently being used by the program
        private PlcRegisterEntryWrapper[] registerArray;

        //Currently simulated trip code
        private int simulationTripCode;

        /// <summary>
        /// Snapshots that ExitSimulation takes when ReserveInput is on, keyed by button name,
        /// user-parameter name and "P&lt;group&gt;-&lt;param&gt;" name. They are cleared on every
        /// exit and exposed through the Register* properties.
        /// </summary>
        private Dictionary<string, bool> simulationButtonStatus;
        private Dictionary<string, int> simulationUserParam;
        private Dictionary<string, int> simulationParams;
 
        private PlcCompiler compiler;
        
        /// <summary>
        /// Ten integer slots shared through GetGlobalIntVar and SetGlobalIntVar. An index outside 0
        /// to 9 throws IndexOutOfRangeException.
        /// </summary>
        private int[] globalVariables;

        /// <summary>
        /// Bit mask that the IsDrive* setters push into every id-102 block. Bit 1 is set when not
        /// running, 2 means running, 4 tripped, 8 is set when a trip is cleared, 16 auto, 32 is set
        /// when auto is cleared, and 64 inhibited. Bits 128 through 16384 belong to the remaining
        /// IsDrive* flags in declaration order.
        /// </summary>
        private int simulationDriveStatus;

        /// <summary>
        /// Last text found by DisplayDescriptionAndValue. It persists between calls, so with no
        /// enabled display block the previous text is reported again.
        /// </summary>
        private string description = "Display Value";

        /// <summary>
        /// Bit mask of pressed buttons, one bit per position in the button names of the first
        /// id-107 block.
        /// </summary>
        private int currentButton;

        /// <summary>
        /// Scratch copy of the decimal places of whichever block was last read. Several methods
        /// overwrite it, so its value is not stable between calls.
        /// </summary>
        private int decimalValue;

        /// <summary>
        /// Last input A value read by DisplayDescriptionAndValue, kept between calls like
        /// description.
        /// </summary>
        private int displayValue;

        /// <summary>
        /// Reused by HasMotorStatusFunction, which clears and refills it, so a list returned
        /// earlier changes on the next call.
        /// </summary>
        List<DriveStatusElements> driveStatus = new List<DriveStatusElements>();

        private string progName = "";

        /// <summary>
        /// Highest Sequence_ID, set only by a successful isValid. Until then it is 0 and the
        /// simulation passes execute no block.
        /// </summary>
        private int plcMaxSequenceNumber;

        /// <summary>
        /// Each timer handler checks this between blocks. Clearing it ends a pass midway and keeps
        /// the timer from being restarted.
        /// </summary>
        private bool simulationInProgress;

        /// <summary>
        /// Each timer runs one kind of pass: block logic every 1 ms, output copying and UI events
        /// every 250 ms, and clock ticks every 90 ms. Each handler stops its own timer on entry and
        /// restarts it at the end, so passes of one timer never overlap even though
        /// System.Timers.Timer raises Elapsed on thread-pool threads.
        /// </summary>
        private System.Timers.Timer simulationTimer;
        private System.Timers.Timer simulationDisplayUpdateTimer;
        private System.Timers.Timer simulationClockTickTimer;

        /// <summary>
        /// These are static, so every PlcContainer shares them. The parameters default to 50, 50
        /// and 0, so speeds use the P110-is-zero formulas and the "Hz" unit until P110 is set.
        /// </summary>
        private static bool showHexValue = false;
        private static bool reserveInput = false;
        private static double paramP101 = 50;
        private static double paramP109 = 50;
        private static double paramP110 = 0;

        /// <summary>
        /// Definition chosen by language in the constructor; it supplies the internal registers.
        /// </summary>
        public PlcDefinition currentPlcDef;

        /// <summary>
        /// Set when a block throws during a logic pass. While it is true, that handler returns
        /// without running blocks or restarting its timer.
        /// </summary>
        private bool hasError;

        /// <summary>
        /// These events are raised from simulationDisplayUpdateTimer_Elapsed on a thread-pool
        /// thread, so Windows Forms handlers must marshal to the UI thread before touching
        /// controls.
        /// </summary>
        public event OutputValueChangedEventHandler OutputValueChanged;
        public event DriveDescriptionChangedEventHandler DriveDescriptionChanged;
        public event ParamBlockValueChangedEventHandler WriteParamValueChanged;
        public event UserParamBlockValueChangedEventHandler WriteUserParamValueChanged;
        public event SimulationErrorChangedEventHandler SimulationErrorChanged;

        /// <summary>
        /// Status kinds reported by HasMotorStatusFunction. The enum order does not match the
        /// CompareIndex values used there: index 3 maps to Auto_mode and index 4 to Healthy.
        /// </summary>
        public enum DriveStatusElements
        {
            Stopped,
            Running,
            Tripped,
            Healthy,
            Auto_mode,
            Hand_mode,
            Inhibit,
            External_24V_mode,
            Fire_mode,
            Standby,
            UO_Torq,
            Pump_Stir,
            Main_Loss,
            Overload,
            Foldback
        }

        /// <summary>
        /// Picks the PLC definition for the current culture, builds one register wrapper per
        /// internal register and creates the compiler. The timers are created here but are neither
        /// subscribed nor started until Simulate(true).
        /// </summary>
        public PlcContainer(DriveDefinition definition, int[] unicodes)
        {
            // The two-letter ISO code of CurrentCulture, not CurrentUICulture, decides the
            // language, for example "en" or "de".
            CultureInfo ci = CultureInfo.CurrentCulture;
            string language = ci.TwoLetterISOLanguageName;
   
            driveDef = definition;
            blocks = new List<PlcContainerFunctionBlock>();

            simulationButtonStatus = new Dictionary<string, bool>();
            simulationUserParam = new Dictionary<string, int>();
            simulationParams = new Dictionary<string, int>();
   
            globalVariables = new int[10];

            simulationTimer = new System.Timers.Timer(1);
            simulationDisplayUpdateTimer = new System.Timers.Timer(250);
            simulationClockTickTimer = new System.Timers.Timer(90);

            PlcDefinition enGBDef = null;
            PlcDefinition enDef = null;

            // Both picks keep the last match in list order. With culture "de" and definitions "en"
            // and "de", enDef is en and enGBDef is de, and the culture match wins below. With
            // culture "en" both point at the same definition, so enDef is used.
            if (this.driveDef.plcDescriptions != null)
            foreach(PlcDefinition plcDef in this.driveDef.plcDescriptions)
            {
                if (plcDef.language == "en" || plcDef.language == null)
                    enDef = plcDef;

                if (plcDef.language == language)
                    enGBDef = plcDef;
            }

            this.currentPlcDef = null;

            if (enDef != null)
                this.currentPlcDef = enDef;

            // A culture-specific definition overrides English only when it is a different object.
            // If neither loop test matched, currentPlcDef stays null.
            if (enGBDef != null && enGBDef != enDef)
                    this.currentPlcDef = enGBDef;

            // When descriptions exist, the register array is sized from currentPlcDef, so the loop
            // above must have found a definition.
            if (driveDef.plcDescriptions != null)
            {
                registerArray = new PlcRegisterEntryWrapper[currentPlcDef.internalRegisters.Length];
            }
            else
            {
                registerArray = new PlcRegisterEntryWrapper[0];
            }

            for (int i = 0; i < registerArray.Length; i++)
            {
                registerArray[i] = new PlcRegisterEntryWrapper(currentPlcDef.internalRegisters[i]);
            }

            // The compiler is built from the same drive definition plus the unicodes table passed
            // in. Every compile, memory and version query below goes through it.
            compiler = new PlcCompiler(driveDef, unicodes);
        }

        public IEnumerable<PlcContainerFunctionBlock> Blocks
        {
            get
            {
                return blocks;
            }
        }

        /// <summary>
        /// Wraps the entry in a new block, appends it and gives it a back reference to this
        /// container. The block is returned as object, and the link and remove methods cast it
        /// back, so any other object passed to them throws InvalidCastException.
        /// </summary>
        public object AddBlock(PlcEntryWrapper entry)
        {
            PlcContainerFunctionBlock block = new PlcContainerFunctionBlock(entry);
            blocks.Add(block);
            block.setContainer = this;
            return block;
        }

        /// <summary>
        /// Unlinks the block from both sides before dropping it. Each downstream block on every
        /// output pin forgets it as an input, and each upstream block on an input pin forgets it as
        /// an output. Without this, neighbours would keep pointing at a block that is no longer
        /// simulated or compiled.
        /// </summary>
        public void RemoveBlock(object block)
        {
            PlcContainerFunctionBlock fbBlock = (PlcContainerFunctionBlock)block;	
			List<List<PlcContainerFunctionBlock>> outputList = fbBlock.OutputPins;
            // OutputPins holds one list per pin, because one output can feed several inputs, and
            // an unused pin is null.
            foreach (List<PlcContainerFunctionBlock> p in outputList)
            {
                if (p != null)
                {
                    foreach (PlcContainerFunctionBlock _i in p)
                        _i.deleteInput(fbBlock);
                }
            }

			List<PlcContainerFunctionBlock> inputList = fbBlock.InputPins;
			// InputPins has one slot per pin, and a slot is null when nothing is wired to it.
			foreach (PlcContainerFunctionBlock q in inputList)
			{
				if (q != null)
				{
					q.deleteOutput(fbBlock);
				}
			}
            blocks.Remove((PlcContainerFunctionBlock)block);


        }

        /// <summary>
        /// Records the link on both blocks: the source adds the target to its output pin, and the
        /// target stores the source together with both pin objects. Null pins or null blocks make
        /// this a no-op, while non-null arguments of another type throw on the casts.
        /// </summary>
        public void AddLink(object outputBlock, object outPin, object inputBlock, object inputPin)
        {

            if (outPin == null ||  inputPin == null)
                return;


            PlcContainerFunctionBlock block = (PlcContainerFunctionBlock)outputBlock;
            PlcContainerFunctionBlock iblock = (PlcContainerFunctionBlock)inputBlock;

            if (block == null || iblock == null)
                return;


            block.addOutput(iblock, (plcPin)outPin);
            iblock.addInput(block, (plcPin)outPin, (plcPin)inputPin);
        }

        /// <summary>
        /// Each side is changed only while that block is still in the list, so this does nothing
        /// harmful after RemoveBlock has already unlinked and dropped one of them.
        /// </summary>
        public void RemoveLink(object outputBlock, object outPin, object inputBlock, object inputPin)
        {
            PlcContainerFunctionBlock block = (PlcContainerFunctionBlock)outputBlock;
            PlcContainerFunctionBlock iblock = (PlcContainerFunctionBlock)inputBlock;

            if (blocks.Contains(block))
            {
                block.removeOutput(iblock, (plcPin)outPin);
            }
            if (blocks.Contains(iblock))
            {
                iblock.removeInput((plcPin)inputPin);
            }
        }

        /// <summary>
        /// Fills the output pin with a fresh Dummy block built from an empty entry with index -1.
        /// The dummy is never added to blocks, so loops over the container never simulate or search
        /// it. EnablePin removes it again.
        /// </summary>
        public void DisablePin(object outputBlock, object outPin)
        {

            if (outPin == null)
                return;

            plcEntry entry = new plcEntry();
            entry.caption = "";
            entry.type = plcEntryType.Dummy;
            PlcEntryWrapper e = new PlcEntryWrapper(entry, -1, false);

            PlcContainerFunctionBlock block = new PlcContainerFunctionBlock(e);

            PlcContainerFunctionBlock block1 = (PlcContainerFunctionBlock)outputBlock;

            if (block1 == null)
                return;

            block1.addOutput(block, (plcPin)outPin);
        }

        public void EnablePin(object outputBlock, object outPin)
        {
            // Calls removeOutput with a null target for the pin, undoing DisablePin. Nothing
            // happens for a block that is no longer in the list.
            PlcContainerFunctionBlock block = (PlcContainerFunctionBlock)outputBlock;
            if (blocks.Contains(block))
            {
                block.removeOutput(null, (plcPin)outPin);
            }
        }

        /// <summary>
        /// For every block whose inValidSource returns false, collects the block it reports. The
        /// returned list is empty when all blocks pass.
        /// </summary>
        public object inValidSource()
        {
            List<PlcContainerFunctionBlock> block = new List<PlcContainerFunctionBlock>();

            foreach (PlcContainerFunctionBlock _block in blocks)
            {
                PlcContainerFunctionBlock block1;

                if (!_block.inValidSource(out block1))
                    block.Add(block1);
            }

            return block;
        }

        /// <summary>
        /// Checks, compiles and sizes the program in this order. An empty program or any invalid
        /// block fails before compiling. The compiled code must fit memory, otherwise a
        /// PLCMemoryOverflow notification is shown. Only when every check passes is the max
        /// sequence number refreshed, and the simulation passes depend on it.
        /// </summary>
        public bool isValid()
        {

            if (blocks.Count == 0)
                return false;
           
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (!block.isValid())
                    return false;
                           
            }

            compiler.CompileProgram(blocks, progName);

            if (!compiler.MemoryUsageValid())
               {
                   Notification.ShowMessage("PLCMemoryOverflow");
                   return false;
               }

            compiler.Memory990InValid();            

            CalculateMaxSequenceNum();

            return true;
        }

        /// <summary>
        /// Drops every block without unlinking them, and leaves registers, compiled code and the
        /// max sequence number as they were.
        /// </summary>
        public void ClearPLC()
        {
            blocks.Clear();
        }

        public PlcRegisterEntryWrapper[] RegisterArray
        {
            get
            {
                return registerArray;
            }
        }

        /// <summary>
        /// The Register* properties expose the ExitSimulation snapshots. The dictionaries are
        /// cleared on every exit and filled only when ReserveInput is on, while the trip code keeps
        /// its last snapshot.
        /// </summary>
        public int RegisterTripCode
        {
            get { return simulationTripCode; }
        }

        public Dictionary<string, bool> RegisterButtonStatus
        {
            get { return simulationButtonStatus; }
        }

        public Dictionary<string, int> RegisterReadMemory
        {
            get { return simulationUserParam; }
        }

        public Dictionary<string, int> RegisterReadParameter
        {
            get { return simulationParams; }
        }


        /// <summary>
        /// Compiles without the block checks and memory test that isValid runs, and without
        /// updating the max sequence number.
        /// </summary>
        public void CompileProgram()
        {
            compiler.CompileProgram(blocks, progName);
        }

        /// <summary>
        /// Returns whatever the compiler produced in the last CompileProgram or isValid call.
        /// </summary>
        public byte[] CompiledCode
        {
            get
            {
                return compiler.CompiledProgram;
            }
        }

        /// <summary>
        /// Reports the compiler's figures from its last compile.
        /// </summary>
        public void MemoryUsage(out int flashAvailable, out int flashUsed, out int ramAvailable, out int ramUsed)
        {
        
            compiler.MemoryUsage(out flashAvailable, out flashUsed, out ramAvailable, out ramUsed);
        }

        /// <summary>
        /// This and the version getters below pass the compiler's values straight through; nothing
        /// is stored here.
        /// </summary>
        public int CompilerMinVersionHVAC()
        {
            return compiler.CompilerMinVersionHVAC;
        }

        public int CompilerMinVersion()
        {
            return compiler.CompilerMinVersion;
        }

        public int MinVersionRequested()
        {
            return compiler.MinPlcVersion;
        }
        public int MinHVACVersionRequested()
        {
            return compiler.MinHVACPlcVersion;
        }

        /// <summary>
        /// Starts at 1, so a program whose blocks all have Sequence_ID 1 or below, such as the -10
        /// outputs, still gets one pass step. For example, IDs 3, -10 and 7 give 7.
        /// </summary>
        private void CalculateMaxSequenceNum()
        {
            int maxNum = 1;

            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.Sequence_ID > maxNum)
                    maxNum = block.Wrapper.Sequence_ID;
            }

            plcMaxSequenceNumber = maxNum;
        }

        /// <summary>
        /// Stops the three timers but keeps register values, block memory and pin values, unlike
        /// StopSimulation. The handlers stay subscribed.
        /// </summary>
        public void PauseSimulation()
        {
            simulationInProgress = false;
            simulationTimer.Stop();
            simulationClockTickTimer.Stop();
            simulationDisplayUpdateTimer.Stop();
        }

        /// <summary>
        /// Besides stopping the timers, zeroes every register and clears each block's output pins.
        /// Block memory and the timer subscriptions are kept.
        /// </summary>
        public void StopSimulation()
        {
            simulationInProgress = false;
            simulationTimer.Stop();
            simulationClockTickTimer.Stop();
            simulationDisplayUpdateTimer.Stop();

            foreach (PlcRegisterEntryWrapper reg in this.registerArray)
                reg.setValue(0);

            foreach (PlcContainerFunctionBlock block in blocks)
            {
                block.ClearOutputPins();
            }
        }

        /// <summary>
        /// Removes the handlers Simulate(true) added, stops the timers and resets state. With
        /// ReserveInput on, only writeable registers are zeroed, block memory is kept, and the trip
        /// code, read parameters, read user parameters and button states are copied into the
        /// Register* snapshots. With it off, every register is zeroed and block memory is cleaned.
        /// </summary>
        public void ExitSimulation()
        {
            // Removing a newly built delegate works because delegate equality compares target and
            // method.
            simulationTimer.Elapsed -= new ElapsedEventHandler(simulationTimer_Elapsed);
            simulationClockTickTimer.Elapsed -= new ElapsedEventHandler(simulationclockTickTimer_Elapsed);
            simulationDisplayUpdateTimer.Elapsed -= new ElapsedEventHandler(simulationDisplayUpdateTimer_Elapsed);

            simulationInProgress = false;
            simulationTimer.Stop();
            simulationClockTickTimer.Stop();
            simulationDisplayUpdateTimer.Stop();

            simulationParams.Clear();
            simulationUserParam.Clear();
            simulationButtonStatus.Clear();

            foreach (PlcRegisterEntryWrapper reg in this.registerArray)
            {
                if (!ReserveInput || reg.isWriteable)
                    reg.setValue(0);
            }

            // The snapshot reads block values before the loop below, which cleans block memory
            // only when ReserveInput is off.
            if (ReserveInput)
            {
                simulationTripCode = GetTripCodeBlockValue();

                foreach (string param in this.ReadParameterBlock)
                {
                    simulationParams.Add(param, this.GetParameterBlockValue(param));
                }

                foreach (string param in this.ReadMemoryBlock)
                {
                    simulationUserParam.Add(param, this.GetReadUserParamBlockValue(param));
                }

                foreach (string button in this.ButtonList)
                {
                    simulationButtonStatus.Add(button, GetButtonStatus(button));
                }
            }

            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (!ReserveInput)
                    block.CleanMemory();
                block.ClearOutputPins();
            }
        }

        /// <summary>
        /// With start true, subscribes and starts the three timers. With start false, only sets the
        /// running flag, refreshes register highlights and re-sets the id-251 outputs, leaving the
        /// timers as they are. isValid must have run first, otherwise plcMaxSequenceNumber is 0 and
        /// no block executes.
        /// </summary>
        public void Simulate(bool start)
        {
            if (start)
            {
                simulationTimer.Elapsed += new ElapsedEventHandler(simulationTimer_Elapsed);
                simulationClockTickTimer.Elapsed += new ElapsedEventHandler(simulationclockTickTimer_Elapsed);
                simulationDisplayUpdateTimer.Elapsed += new ElapsedEventHandler(simulationDisplayUpdateTimer_Elapsed);
            }

            simulationInProgress = true;

            foreach (PlcRegisterEntryWrapper reg in RegisterArray)
            {
                if (reg != null)
                    reg.ForceInitialHighlight();
            }

            if (start)
            {
                simulationTimer.Start();
                simulationClockTickTimer.Start();
                simulationDisplayUpdateTimer.Start();
            }

            foreach (PlcContainerFunctionBlock block in blocks)
            {
                PlcEntryWrapper wrapper = block.Wrapper;

                // Blocks with entry id 251 get their output pin set straight from their register's
                // value, cast to short, and from its decimal places. ShowHexValue repeats this
                // step.
                if (wrapper.PlcEntry.id == 251)
                {
                    block.SetOutputPinValue("", (short)wrapper.RegisterWrapper.getValue(), wrapper.RegisterWrapper.getDecimalValue());
                }
            }
        }

        /// <summary>
        /// Runs one pass of block logic in sequence order. For each number from 1 up to the
        /// maximum, only the first block in list order with that Sequence_ID is simulated, and a
        /// number with no block ends the pass. For example, IDs 1, 2 and 4 run blocks 1 and 2 only.
        /// </summary>
        private void simulationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            simulationTimer.Stop();
            for (int i = 1; i <= plcMaxSequenceNumber; i++)
            {
                bool blockExecuted = false;

                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (!simulationInProgress)
                        return;
                    if (block.Wrapper.Sequence_ID == i)
                    {
                        blockExecuted = true;
                        try
                        {
                            // Once an error is flagged, the handler returns without restarting the
                            // timer, so block logic stays halted.
                            if (this.HasError)
                                return;
                            block.Simulate();
                        }
                        catch (DivideByZeroException)
                        {
                            // A failing block sets HasError, which raises SimulationErrorChanged.
                            // The handler then unsubscribes itself and returns before the restart
                            // below, so no further logic pass runs. Divide-by-zero gets its own
                            // message and any other exception a generic one.
                            this.HasError = true;
                            simulationTimer.Elapsed -= new System.Timers.ElapsedEventHandler(simulationTimer_Elapsed);
                            Notification.ShowMessage("PlcTrippedDivideByZero");                                            
                            return;
                        }
                        catch
                        {
                            this.HasError = true;
                            simulationTimer.Elapsed -= new System.Timers.ElapsedEventHandler(simulationTimer_Elapsed);
                            Notification.ShowMessage("PlcTrippedUnknownReason");
                            return;
                        }

                        break;
                    }
                }

                if (!blockExecuted)
                    break;
            }

            // Restarts only while the simulation is still on; Pause, Stop or Exit during the pass
            // clear the flag.
            if (simulationInProgress)
                simulationTimer.Start();
        }

        /// <summary>
        /// Every 250 ms, copies input register values to directly wired outputs and raises the UI
        /// events. An Output block with Sequence_ID -10 fed by an Input block takes the input
        /// register's value, as ushort when the output register's maximum exceeds 32768 and as
        /// short otherwise. For example, 40000 stays 40000 as ushort but becomes -25536 as short.
        /// </summary>
        private void simulationDisplayUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            simulationDisplayUpdateTimer.Stop();
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (!simulationInProgress)
                    return;
                if (block.Wrapper.Sequence_ID == -10 && block.Wrapper.BlockType == plcEntryType.Output)
                {
                    // The first input pin must be wired; a null slot makes the property access
                    // below throw on the timer thread.
                    PlcContainerFunctionBlock inputBlock = block.InputPins[0];
                    if (inputBlock.Wrapper.PlcEntry.type == plcEntryType.Input)
                    {
                        if (block.Wrapper.RegisterWrapper.RegisterMaximum > 32768)
                        {
                            block.SetOutputPinValue("", (ushort)inputBlock.Wrapper.RegisterWrapper.getValue(), 0);
                        }
                        else
                        {
                            block.SetOutputPinValue("", (short)inputBlock.Wrapper.RegisterWrapper.getValue(), 0);
                        }
                    }

                    // Only outputs with entry id 252 or 254 raise OutputValueChanged, once for
                    // each such block on every pass.
                    if ((block.Wrapper.PlcEntry.id == 252 || block.Wrapper.PlcEntry.id == 254) && OutputValueChanged != null)
                        OutputValueChanged.Invoke(this);
                }
                else if (block.Wrapper.PlcEntry.id == 105) //Display Value Block
                {
                    // These events fire only for enabled blocks, once per matching block every 250
                    // ms, whether or not the value changed.
                    if (block.IsEnabled() && DriveDescriptionChanged != null)
                        DriveDescriptionChanged.Invoke(this);
                }
                else if (block.Wrapper.PlcEntry.id == 110) //Write Param Value Block
                {
                    if (block.IsEnabled() && WriteParamValueChanged != null)
                        WriteParamValueChanged.Invoke(this, block);
                }
                else if (block.Wrapper.PlcEntry.id == 2) //Write User Param Value Block
                {
                    if (block.IsEnabled() && WriteUserParamValueChanged != null)
                        WriteUserParamValueChanged.Invoke(this, block);
                }

            }

            if (simulationInProgress)
                simulationDisplayUpdateTimer.Start();
        }

        /// <summary>
        /// Walks the sequence numbers the same way as the logic pass, but calls ClockTick on each
        /// block every 90 ms. It has no catch, so an exception leaves before the restart;
        /// System.Timers.Timer swallows it, and clock ticks stop.
        /// </summary>
        private void simulationclockTickTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            simulationClockTickTimer.Stop();
            for (int i = 1; i <= plcMaxSequenceNumber; i++)
            {
                bool blockExecuted = false;

                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (!simulationInProgress)
                        return;
                    if (block.Wrapper.Sequence_ID == i)
                    {
                        blockExecuted = true;
                        block.ClockTick();
                        break;
                    }
                }
                if (!blockExecuted)
                    break;
            }

            if (simulationInProgress)
                simulationClockTickTimer.Start();
        }

        /// <summary>
        /// The index must be 0 to 9.
        /// </summary>
        public int GetGlobalIntVar(int index)
        {
            return globalVariables[index];
        }

        public void SetGlobalIntVar(int index, int value)
        {
            globalVariables[index] = value;
        }
 
        /// <summary>
        /// These program settings are forwarded to the compiler; nothing is stored in the
        /// container.
        /// </summary>
        public void LockCurrentProgram(bool locked)
        {
            compiler.lockProgram(locked);
        }
        public void SetProgramID(Int32 ID)
        {         
            compiler.userIDProgram(ID);
        }

        public void SetProgramVersion(Int32 versionNumber)
        {
            compiler.versionProgram(versionNumber);
        }

        /// <summary>
        /// A name's bit is its position in the first index list text of the first id-107 block.
        /// With names A, B, C, pressing C sets bit 2, so currentButton gets OR 4, and releasing it
        /// clears the same bit. The whole mask is then written to int var 0 of every id-107 block.
        /// An unknown name leaves the mask unchanged but still rewrites it.
        /// </summary>
        public void SetButtonStatus(String name, bool status)
        {

            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 107)
                {
                    for (int i = 0; i < block.Wrapper.PlcEntry.indexList[0].text.Length; i++)
                    {
                        if (name.Equals(block.Wrapper.PlcEntry.indexList[0].text[i]))
                        {
                            if (status)
                            {
                                currentButton |= (1 << i);
                            }
                            else
                            {
                                currentButton &= ~(1 << i);
                            }
                        }
                    }
                    break;
                }
            }

            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 107)
                {
                    block.SetIntVar(0, currentButton);
                }
            }
        }

        /// <summary>
        /// Reads the bit from the first id-107 block's int var 0, not from currentButton. Returns
        /// false for unknown names or when no such block exists.
        /// </summary>
        public bool GetButtonStatus(String name)
        {
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 107)
                {
                    for (int i = 0; i < block.Wrapper.PlcEntry.indexList[0].text.Length; i++)
                    {
                        if (name.Equals(block.Wrapper.PlcEntry.indexList[0].text[i]))
                        {
                            if (((block.GetIntVar(0) >> i) & 1) == 1)
                                return true;
                            else
                                return false;
                        }
                    }
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives one name per id-107 block, found by matching its CompareIndex against the index
        /// list. Duplicates are dropped, and a CompareIndex with no match yields an empty name.
        /// </summary>
        public List<String> ButtonList
        {
            get
            {
                List<String> buttonName = new List<String>();
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 107)
                    {
                        string temp = GetPropertyDescription(((int)block.Wrapper.getPropertyInternalValue("CompareIndex")), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                        if(!buttonName.Contains(temp))
                            buttonName.Add(temp);
                    }
                }
                return buttonName;
            }
        }

        /// <summary>
        /// True when bit 2 of the status mask is set.
        /// </summary>
        public bool IsDriveRunning
        {
            get
            {
                if ((simulationDriveStatus & 2) == 0)
                    return false;
                else
                    return true;
                
            }
            set
            {
                // Running can be set only while neither tripped (4) nor inhibited (64) is set,
                // which is what the mask 68 tests. Then bit 2 is set and bit 1 cleared. Otherwise,
                // including a false value, bit 1 is set and bit 2 cleared. For example, status 4
                // (tripped) with value true gives 5, so the drive stays stopped.
                if ((simulationDriveStatus & 68) == 0 && value != false)
                {
                    simulationDriveStatus |= 2;
                    simulationDriveStatus &= ~1;
                }
                else
                {
                    simulationDriveStatus |= 1;
                    simulationDriveStatus &= ~2;
                }



                // Every IsDrive* setter ends by writing the whole mask into int var 0 of each
                // id-102 block.
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveTripped
        {
            get
            {
                if ((simulationDriveStatus & 4) == 0)
                    return false;
                else
                    return true;

            }
            set
            {
                // Tripping clears bits 8 and 2 and sets bits 1 and 4, so it also stops the drive.
                // Clearing the trip sets bit 8 and clears bit 4 but does not restart the drive.
                // For example, running status 2 becomes 5 when tripped, and 9 when the trip is
                // cleared.
                if (value)
                {
                    simulationDriveStatus &= ~8;
                    simulationDriveStatus &= ~2;
                    simulationDriveStatus |= 1;
                    simulationDriveStatus |= 4;
                }
                else
                {
                    simulationDriveStatus |= 8;
                    simulationDriveStatus &= ~4;
                }

                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveAutoInMode
        {
            get
            {
                if ((simulationDriveStatus & 16) == 0)
                    return false;
                else
                    return true;
                
            }
            set
            {                
                // True sets bit 16 and clears bit 32, and false does the reverse, so exactly one
                // of the two bits is set after any write.
                if (value)
                {
                    simulationDriveStatus &= ~32;
                    simulationDriveStatus |= 16;
                }
                else
                {
                    simulationDriveStatus |= 32;
                    simulationDriveStatus &= ~16;
                }

                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveInhibited
        {
            get
            {
                if ((simulationDriveStatus & 64) == 0)
                    return false;
                else
                    return true;
                
            }
            set
            {
                // Inhibiting clears bit 2 and sets bits 1 and 64, which stops the drive. Releasing
                // clears only bit 64 and leaves the drive stopped.
                if (value)
                {
                    simulationDriveStatus &= ~2;
                    simulationDriveStatus |= 1;
                    simulationDriveStatus |= 64;
                }
                else
                {
                    simulationDriveStatus &= ~64;                
                }

                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        /// <summary>
        /// This flag and the ones below each own one bit, from 128 up to 16384, and touch no other
        /// bit.
        /// </summary>
        public bool IsDriveInExternal24VMode
        {
            get
            {
                if ((simulationDriveStatus & 128) == 0)
                    return false;
                else
                    return true;

            }
            set
            {
                if (value)
                {
                    simulationDriveStatus |= 128;                    
                }
                else
                {
                    simulationDriveStatus &= ~128;
                }

                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveInFireMode
        {
            get
            {
                if ((simulationDriveStatus & 256) == 0)
                    return false;
                else
                    return true;

            }
            set
            {
                if (value)
                {
                    simulationDriveStatus |= 256;
                }
                else
                {
                    simulationDriveStatus &= ~256;
                }

                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveStandby
        {
            get
            {
                if ((simulationDriveStatus & 512) == 0)
                    return false;
                else
                    return true;

            }
            set
            {
                if (value)
                {
                    simulationDriveStatus |= 512;
                }
                else
                {
                    simulationDriveStatus &= ~512;
                }

                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveUOTorq
        {
            get
            {
                if ((simulationDriveStatus & 1024) == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value)
                {
                    simulationDriveStatus |= 1024;
                }
                else
                {
                    simulationDriveStatus &= ~1024;
                }
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDrivePumpStir
        {
            get
            {
                if ((simulationDriveStatus & 2048) == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value)
                {
                    simulationDriveStatus |= 2048;
                }
                else
                {
                    simulationDriveStatus &= ~2048;
                }
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveMainloss
        {
            get
            {
                if ((simulationDriveStatus & 4096) == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value)
                {
                    simulationDriveStatus |= 4096;
                }
                else
                {
                    simulationDriveStatus &= ~4096;
                }
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveOverload
        {
            get
            {
                if ((simulationDriveStatus & 8192) == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value)
                {
                    simulationDriveStatus |= 8192;
                }
                else
                {
                    simulationDriveStatus &= ~8192;
                }
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        public bool IsDriveFoldback
        {
            get
            {
                if ((simulationDriveStatus & 16384) == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value)
                {
                    simulationDriveStatus |= 16384;
                }
                else
                {
                    simulationDriveStatus &= ~16384;
                }
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        block.SetIntVar(0, simulationDriveStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Finds value in indexs and returns the text at the same position, or "" when it is
        /// absent. For example, indexs {0, 5, 9} with texts {a, b, c} and value 5 gives b. texts
        /// must be at least as long as indexs.
        /// </summary>
        private String GetPropertyDescription(int value, int[] indexs, String[] texts)
        {
            for (int i = 0; i < indexs.Length; i++)
            {
                if (value == indexs[i])
                {
                    return texts[i];
                }
            }
            return "";
        }

        /// <summary>
        /// Maps each id-102 block's CompareIndex to a status: 0 Stopped, 1 Running, 2 Tripped, 3
        /// Auto_mode, 4 Healthy, 5 Hand_mode, and 6 to 14 in enum order starting at Inhibit. A
        /// CompareIndex outside 0 to 14 adds nothing. The shared driveStatus list is returned.
        /// </summary>
        public List<DriveStatusElements> HasMotorStatusFunction
        {
            get
            {
                List<String> strList = new List<String>();
                driveStatus.Clear();
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 102)
                    {
                        String temp = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("CompareIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                        if (!strList.Contains(temp))
                        {
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 1)
                                driveStatus.Add(DriveStatusElements.Running);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 2)
                                driveStatus.Add(DriveStatusElements.Tripped);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 4)
                                driveStatus.Add(DriveStatusElements.Healthy);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 3)
                                driveStatus.Add(DriveStatusElements.Auto_mode);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 5)
                                driveStatus.Add(DriveStatusElements.Hand_mode);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 6)
                                driveStatus.Add(DriveStatusElements.Inhibit);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 7)
                                driveStatus.Add(DriveStatusElements.External_24V_mode);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 8)
                                driveStatus.Add(DriveStatusElements.Fire_mode);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 9)
                                driveStatus.Add(DriveStatusElements.Standby);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 10)
                                driveStatus.Add(DriveStatusElements.UO_Torq);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 11)
                                driveStatus.Add(DriveStatusElements.Pump_Stir);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 12)
                                driveStatus.Add(DriveStatusElements.Main_Loss);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 13)
                                driveStatus.Add(DriveStatusElements.Overload);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 14)
                                driveStatus.Add(DriveStatusElements.Foldback);
                            if ((int)block.Wrapper.getPropertyInternalValue("CompareIndex") == 0)
                                driveStatus.Add(DriveStatusElements.Stopped);
                        }
                    }
                }
                return driveStatus;
            }
        }

        public bool HasDisplayValueBlock
        {
            get
            {
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 105)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Always returns a dictionary with exactly one entry. Each enabled id-105 block overwrites
        /// the fields, so the last one in list order wins, and with none enabled the earlier values
        /// remain. Input A is read as a short and divided by 10 to the power of the decimal places.
        /// For example, 1234 with 2 places gives "12.34", while 65535 read as short is -1 and gives
        /// "-0.01".
        /// </summary>
        public Dictionary<string, string> DisplayDescriptionAndValue
        {
            get
            {
                Dictionary<string, string> descAndValue = new Dictionary<string, string>();
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 105)
                    {
                        if (block.IsEnabled())
                        {
                            // propertyDesType 0 uses the free text. Any other value picks an entry
                            // of the propertyDesList index list by position.
                            if ((int)block.Wrapper.getPropertyInternalValue("propertyDesType") == 0)
                            {
                                description = (string)block.Wrapper.getPropertyInternalValue("propertyStringDescription");
                            }
                            else
                            {
                                int index = (int)block.Wrapper.getPropertyInternalValue("propertyDesList");
                                // Index lists before the matching one set "User value", which the
                                // match then overwrites. If no list has that id, the text stays
                                // "User value".
                                foreach (plcIndexedList pili in block.Wrapper.PlcEntry.indexList)
                                {
                                    if (pili.id == "propertyDesList")
                                    {
                                        description = pili.text[index];
                                        break;
                                    }
                                    else
                                    {
                                        description = "User value";
                                    }
                                }
                            }
                            decimalValue = (int)block.Wrapper.getPropertyInternalValue("propertyDecimalPlaces");
                            displayValue = block.GetInputPinValue("A");
                        }
                    }
                }

                // Math.Pow(10, d) is converted to short, so more than 4 decimal places makes
                // Convert.ToInt16 throw OverflowException. The user-parameter methods below use
                // the same scaling.
                descAndValue.Add(description, Convert.ToString(Decimal.Round((Decimal)((short)displayValue) / Convert.ToInt16(Math.Pow(10, decimalValue)), decimalValue)));
                return descAndValue;
            }
        }

        /// <summary>
        /// Names of Write User Param blocks. The duplicate check uses the index-list lookup, but
        /// the name added is the text at position CompareIndex. The two agree only when the index
        /// values equal their positions.
        /// </summary>
        public List<String> WriteMemoryBlock
        {
            get
            {
                List<String> mems = new List<String>();
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 2) //Write User Param
                    {
                        String temp = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("CompareIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                        if (!mems.Contains(temp))
                            mems.Add(block.Wrapper.PlcEntry.indexList[0].text[(int)block.Wrapper.getPropertyInternalValue("CompareIndex")]);
                    }
                }
                return mems;
            }
        }

        /// <summary>
        /// Same rule as WriteMemoryBlock, applied to Read User Param blocks; ExitSimulation uses
        /// this list as its snapshot keys.
        /// </summary>
        public List<String> ReadMemoryBlock
        {
            get
            {
                List<String> mems = new List<String>();
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 3) //Read User Param
                    {
                        String temp = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("CompareIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                        if (!mems.Contains(temp))
                            mems.Add(block.Wrapper.PlcEntry.indexList[0].text[(int)block.Wrapper.getPropertyInternalValue("CompareIndex")]);
                    }
                }
                return mems;
            }
        }

        /// <summary>
        /// Works on the given block only. When it is an enabled Write User Param block whose name
        /// matches, returns its input A scaled by its decimal places, for example 1234 with 2
        /// places as "12.34"; otherwise returns "".
        /// </summary>
        public string SetValueForSaveUserParamBlock(string name, PlcContainerFunctionBlock block)
        {
            if (block.IsEnabled() && block.Wrapper.PlcEntry.id == 2) //Write User Param
            {
                if (name.Equals(GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("CompareIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text)))
                {
                    decimalValue = (int)block.Wrapper.getPropertyInternalValue("propertyDecimalPlaces");
                    return Convert.ToString(Decimal.Round((Decimal)((short)block.GetInputPinValue("A")) / Convert.ToInt16(Math.Pow(10, decimalValue)), decimalValue));
                }
            }
            return "";
        }

        /// <summary>
        /// Converts a decimal to the block's fixed-point integer and stores it in int var 0 of
        /// every matching Read User Param block. For example, 12.345 with 2 places gives 1234.5,
        /// which the int cast truncates to 1234.
        /// </summary>
        public void SetValueForReadUserParamBlock(String name, Decimal value)
        {
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 3) //Read User Param
                {
                    if (name.Equals(GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("CompareIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text)))
                    {
                        decimalValue = (int)block.Wrapper.getPropertyInternalValue("propertyDecimalPlaces");
                        block.SetIntVar(0, (int)(value * Convert.ToInt16(Math.Pow(10, decimalValue))));
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the setter: int var 0 is read as a short, divided by 10 to the power of the
        /// places, and formatted with exactly that many decimals in the current culture. "F2" turns
        /// 1234 into "12.34". The first matching block wins, and with no match "0" is returned.
        /// </summary>
        public string GetValueFromReadUserParamBlock(String name)
        {
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 3) //Read User Param
                {
                    if (name.Equals(GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("CompareIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text)))
                    {
                        decimalValue = (int)block.Wrapper.getPropertyInternalValue("propertyDecimalPlaces");
                        String format = "F" + decimalValue.ToString();
                        return Decimal.Round((Decimal)((short)block.GetIntVar(0)) / Convert.ToInt16(Math.Pow(10, decimalValue)), decimalValue).ToString(format);
                    }
                }
            }
            return "0";
        }

        /// <summary>
        /// Returns the raw fixed-point value, unscaled. It returns 0 when no block matches, which
        /// looks the same as a stored 0.
        /// </summary>
        public int GetReadUserParamBlockValue(String name)
        {
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 3) //Read User Param
                {
                    if (name.Equals(GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("CompareIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text)))
                    {
                        return block.GetIntVar(0);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Gives the decimal places and signedness of the first matching block. With no match, the
        /// result is 0 and the flag false.
        /// </summary>
        public int GetDecimalValueAndSignFlagFromReadUserParamBlock(String name, out bool signFlag)
        {
            signFlag = false;
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 3) //Read User Param
                {
                    if (name.Equals(GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("CompareIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text)))
                    {
                        decimalValue = (int)block.Wrapper.getPropertyInternalValue("propertyDecimalPlaces");
                        signFlag = block.IsSigned();
                        return decimalValue;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Names are built as "P" + group text + "-" + parameter text, so group "3" and parameter
        /// "12" give "P3-12". Returns input A unscaled as a string when the given block is an
        /// enabled Write Param block with that name, otherwise "".
        /// </summary>
        public String WriteParamValue(String name, PlcContainerFunctionBlock block)
        {
            string propertyGroupDesc = "";
            string propertyParamDesc = "";
            string _value = "";
            if (block.Wrapper.PlcEntry.id == 110 && block.IsEnabled())
            {
                propertyGroupDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyGroupIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                propertyParamDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyParamIndex"), block.Wrapper.PlcEntry.indexList[1].index, block.Wrapper.PlcEntry.indexList[1].text);
                if (("P" + propertyGroupDesc + "-" + propertyParamDesc).Equals(name))
                {
                    _value = block.GetInputPinValue("A").ToString();
                }
            }
            return _value;
        }

        /// <summary>
        /// Distinct P&lt;group&gt;-&lt;param&gt; names of Write Param blocks, with index list 0
        /// giving the group and list 1 the parameter.
        /// </summary>
        public List<String> WriteParameterBlock
        {
           
            get
            {
                List<String> mems = new List<String>();
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 110) //Write Param
                    {
                        string propertyGroupDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyGroupIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                        string propertyParamDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyParamIndex"), block.Wrapper.PlcEntry.indexList[1].index, block.Wrapper.PlcEntry.indexList[1].text);
                        
                        if (!mems.Contains("P" + propertyGroupDesc + "-" + propertyParamDesc))
                            mems.Add("P" + propertyGroupDesc + "-" + propertyParamDesc);
                    }
                }
                return mems;
            }
        }

        /// <summary>
        /// Same naming for Read Param blocks; SetParameterBlockValue and the ExitSimulation
        /// snapshot use these keys.
        /// </summary>
        public List<String> ReadParameterBlock
        {

            get
            {
                List<String> mems = new List<String>();
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 108) //Read Param
                    {
                        string propertyGroupDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyGroupIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                        string propertyParamDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyParamIndex"), block.Wrapper.PlcEntry.indexList[1].index, block.Wrapper.PlcEntry.indexList[1].text);

                        if (!mems.Contains("P" + propertyGroupDesc + "-" + propertyParamDesc))
                            mems.Add("P" + propertyGroupDesc + "-" + propertyParamDesc);
                    }
                }
                return mems;
            }
        }

        /// <summary>
        /// Entry name of the first Trip Code block; an empty string means the program has no such
        /// block.
        /// </summary>
        public String TripCodeBlock
        {
            get
            {
                foreach (PlcContainerFunctionBlock block in blocks)
                {
                    if (block.Wrapper.PlcEntry.id == 111) //Trip Code Block
                    {
                        return block.Wrapper.PlcEntry.name;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Writes the value into int var 0 of every Read Param block with that name; a name with no
        /// match changes nothing.
        /// </summary>
        public void SetParameterBlockValue(String name, int value)
        {
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 108) //Read Param Block
                {
                    string propertyGroupDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyGroupIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                    string propertyParamDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyParamIndex"), block.Wrapper.PlcEntry.indexList[1].index, block.Wrapper.PlcEntry.indexList[1].text);

                    if (name.Equals("P" + propertyGroupDesc + "-" + propertyParamDesc))
                    {                       
                        block.SetIntVar(0, value);
                    }
                }
            }
        }

        /// <summary>
        /// The first matching block wins, and 0 is returned when none matches.
        /// </summary>
        public int GetParameterBlockValue(String name)
        {
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 108) //Read Param Block
                {
                    string propertyGroupDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyGroupIndex"), block.Wrapper.PlcEntry.indexList[0].index, block.Wrapper.PlcEntry.indexList[0].text);
                    string propertyParamDesc = GetPropertyDescription((int)block.Wrapper.getPropertyInternalValue("propertyParamIndex"), block.Wrapper.PlcEntry.indexList[1].index, block.Wrapper.PlcEntry.indexList[1].text);

                    if (name.Equals("P" + propertyGroupDesc + "-" + propertyParamDesc))
                    {
                        return block.GetIntVar(0);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Sets every Trip Code block, whereas GetTripCodeBlockValue reads only the first one.
        /// </summary>
        public void SetTripCodeBlockValue(int value)
        {
                
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 111)
                {
                    block.SetIntVar(0, value);                  
                }
            }
                
        }

        public int GetTripCodeBlockValue()
        {
            foreach (PlcContainerFunctionBlock block in blocks)
            {
                if (block.Wrapper.PlcEntry.id == 111)
                {
                    return block.GetIntVar(0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Divisor derived from P109: above 200 gives 4, above 100 gives 2, otherwise 1. For
        /// example, 50 gives 1, 150 gives 2 and 250 gives 4.
        /// </summary>
        public int SpeedGear
        {
            get
            {
                if (ParamP109 > 200)
                    return 4;
                else if (ParamP109 > 100)
                    return 2;
                else
                    return 1;

            }
        }

        /// <summary>
        /// floor(60 * P109 / P110) as a short, or 0 when P110 is 0. For example, P109 50 and P110
        /// 1500 give 2, and any P110 above 60 * P109 gives 0.
        /// </summary>
        public int MotorPoles
        {
            get
            {
                if (ParamP110 == 0)
                    return 0;
                else
                    return Convert.ToInt16(Math.Floor(60 * ParamP109 / ParamP110));
            }
        }

        /// <summary>
        /// With P110 at 0 the value is 60 * P101 / gear, so P101 50 and gear 1 give 3000. Otherwise
        /// it is poles * P101 / gear, so 2 poles and P101 50 give 100. Convert.ToInt16 rounds to
        /// the nearest value and throws above 32767.
        /// </summary>
        public int InternalMaxSpeedValue
        {
            get
            {
                if (ParamP110 == 0)
                    return Convert.ToInt16((60 * ParamP101 / SpeedGear));
                else
                    return Convert.ToInt16(MotorPoles * ParamP101 / SpeedGear);
            }
        }

        /// <summary>
        /// When P110 &gt; 0 the gain is P101 * poles / 3000 / gear, so 50 * 2 / 3000 is about
        /// 0.033. Otherwise it is P101 / 50 / gear, so 50 / 50 / 1 gives 1, and a negative P110
        /// also takes this branch.
        /// </summary>
        public double PgainForSimulation
        {
            get
            {
                if (ParamP110 > 0)
                    return (ParamP101 * MotorPoles / 3000) / SpeedGear;
                else
                    return (ParamP101 / 50 / SpeedGear);
            }
        }

        /// <summary>
        /// Reverses the speed scaling. With P110 not positive it is speed * gear / 60, so 3000 with
        /// gear 1 gives 50. Otherwise it divides by MotorPoles; when that is 0, the double division
        /// gives infinity, or NaN for speed 0, instead of throwing.
        /// </summary>
        public double ConvertToRealSpeed(int speed)
        {
            if (ParamP110 > 0)
                return (double)speed * (double)SpeedGear / MotorPoles;
            else
                return (double)speed * (double)SpeedGear / 60;
        }

        /// <summary>
        /// "Hz" when P110 is 0 and "rpm" otherwise, matching the two branches of the speed
        /// formulas.
        /// </summary>
        public String SpeedParamUnit
        {
            get
            {
                if(this.ParamP110 == 0)
                    return "Hz";
                else
                    return "rpm";
            }
        }

        /// <summary>
        /// Static. A change refreshes every register's highlight and re-sets the id-251 block
        /// outputs, so displayed values follow the new format. Setting the same value does nothing.
        /// </summary>
        public bool ShowHexValue
        {
            get
            {
                return showHexValue;
            }
            set
            {
                if (showHexValue != value)
                {
                    showHexValue = value;
                    foreach (PlcRegisterEntryWrapper wrppaer in this.RegisterArray)
                    {
                        if(wrppaer != null)
                            wrppaer.ForceInitialHighlight();
                    }
                    foreach (PlcContainerFunctionBlock block in blocks)
                    {
                        PlcEntryWrapper wrapper = block.Wrapper;

                        if (wrapper.PlcEntry.id == 251)
                        {
                            block.SetOutputPinValue("", (short)wrapper.RegisterWrapper.getValue(), wrapper.RegisterWrapper.getDecimalValue());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it decides how ExitSimulation treats inputs in every container.
        /// </summary>
        public bool ReserveInput
        {
            get
            {
                return reserveInput;
            }
            set
            {
                if (reserveInput != value)
                {
                    reserveInput = value;
                }
            }
        }

        /// <summary>
        /// Static, like P109 and P110, so setting it changes all derived speed values for every
        /// container. Nothing is validated or recomputed at the time of setting.
        /// </summary>
        public double ParamP101
        {
            get
            {
                return paramP101;
            }
            set
            {
                    paramP101 = value;
            }
        }

        public double ParamP109
        {
            get
            {
                return paramP109;
            }
            set
            {
                paramP109 = value;
            }
        }

        public double ParamP110
        {
            get
            {
                return paramP110;
            }
            set
            {
                paramP110 = value;
            }
        }
        /// <summary>
        /// Setting the name revalidates and recompiles through isValid, which can show a memory
        /// overflow notification and updates the max sequence number. The setter does not report
        /// whether validation passed.
        /// </summary>
        public String ProgramName
        {
            get
            {
                return progName;
            }
            set
            {
                progName = value;
                this.isValid();
            }
        }

        /// <summary>
        /// Raises SimulationErrorChanged only when the value actually changes. During simulation it
        /// is set from a timer thread.
        /// </summary>
        public bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                if (hasError != value)
                {
                    hasError = value;
                    if (SimulationErrorChanged != null)
                        SimulationErrorChanged.Invoke(hasError);
                }
            }
        }
    }
}
