/*
 * Compiles a list of linked function blocks into a byte image sized from the drive's flash. The
 * image holds a name header, the block code, a constant table, parameter records near the end and
 * a checksum at bytes 2046 and 2047. CompileProgram runs fixed steps: size the function blocks,
 * start the constant table, write block headers and fixed fields (phase 1), fill output addresses
 * (phase 2) and input addresses (phase 3), insert moves for inputs wired straight to outputs
 * (phase 4), then stamp flags, version, id and checksum (phase 5). The phases share write
 * counters, the next free RAM word and the block indexers, so each must step over the same bytes.
 * Errors gather in plcError, which MemoryUsageValid reports.
 */
using System;

namespace DriveSupport
{
    /// <summary>
    /// Holds one image that each CompileProgram call rebuilds in place. The constructor fixes the
    /// image size, so an instance serves the one drive definition it was built with.
    /// </summary>
    class PlcCompiler
    {

        // Function Constants
        const byte STRING_END_CHAR = 0x00;                                          // end of string byte
        /// <summary>
        /// Upper limit, in words, for code plus constants. MemoryUsage and MemoryUsageValid
        /// subtract 12 words per parameter slot from it before comparing.
        /// </summary>
        const int VALID_PLC_RANGE = 0x03F8;                                         // valid plc memory range

        // Class Attributes

        private Boolean plcError = false;                                           // plc compilation error

        /// <summary>
        /// Set only through the FlashOverflow setter, which MemoryUsageValid calls when code and
        /// constants reach the available words. CompileProgram does not clear it.
        /// </summary>
        private Boolean flashOverflow = false;                                      // overflow in flash memory
        /// <summary>
        /// Set only through the RAMOverflow setter, which MemoryUsageValid calls when RAM words run
        /// out. CompileProgram does not clear it either.
        /// </summary>
        private Boolean ramOverflow = false;                                        // overflow in ram memory

        /// <summary>
        /// One more than the highest slot number seen in an int constant of an id 2 or 3 block.
        /// MemoryUsage reserves 12 words of flash for each slot up to it.
        /// </summary>
        private int paramcount;                                                     // number of parameters in program
        /// <summary>
        /// Like paramcount, but counts only blocks whose Visibility property is 0. It is stored in
        /// the high nibble of byte 0x7F4.
        /// </summary>
        private int param_Display_Count;                                            // number of parameters in program
        /// <summary>
        /// Bit n is set when slot n belongs to a signed block and cleared for an unsigned one. Bits
        /// 0 to 7 go to byte 0x7F5 and bits 8 to 11 to the low nibble of 0x7F4.
        /// </summary>
        private int paramsignbyte;                                                  // parameter sign bitflag

        /// <summary>
        /// The whole image, flashMemorySizeInWords * 2 bytes. Writes at fixed offsets up to 2047
        /// need it to be at least 2048 bytes long.
        /// </summary>
        private byte[] compiledProgram;                                             // compiled byte code

        /// <summary>
        /// One indexer per block passed to CompileBlockPhase1, in compile order. Later phases
        /// search it with Equals to find a block's start offset and its recorded output addresses.
        /// </summary>
        private System.Collections.Generic.List<plcCompiledBlockIndexer> blocksIndicies;            // list of container block indexers

        // Compilation Counters

        private int compiledProgramIndex;                                           // index of compiled program
        /// <summary>
        /// Byte offset where the constant values begin, four bytes past the end of the block code.
        /// It is set once per compile.
        /// </summary>
        private int constantMemoryStart;                                            // start index of constant memory address, end of program
        /// <summary>
        /// Next free byte in the constant table. Phase 1 appends the two bytes of each new constant
        /// here.
        /// </summary>
        private int memoryIndex;                                                    // current free index in constant memory
        /// <summary>
        /// Number of words in the constant table. It is written after the code as a big-endian
        /// count and reaches 1 once the built-in constant 1 is added.
        /// </summary>
        private Int16 constantMemoryCount;                                          // total number of constant addresses

        // RAM Variable Memory

        private Int16 ramVariableMemoryStart;                                       // start ram address
        /// <summary>
        /// Next free RAM word address. Each new constant, RAM pin variable, private address and
        /// filter value takes one word and advances it.
        /// </summary>
        private Int16 ramVariableMemoryIndex;                                       // current ram address index

        /// <summary>
        /// Only plcDescriptions[0] is read, for the flash size, the RAM start and the RAM total.
        /// </summary>
        DriveDefinition driveDef;

        /// <summary>
        /// Flat array of pairs: each even index holds a code point above 0xFF and the next index
        /// holds its replacement. ConvertUnicodeToASCcode also takes a language number from where a
        /// pair sits.
        /// </summary>
        int[] CharacterConverter;

        /// <summary>
        /// Decided in the first pass, before any block is written. Every parameter description in
        /// one compile therefore uses the same one-byte or two-byte layout.
        /// </summary>
        bool unicodeParam = false;
        /// <summary>
        /// Set when an Output block uses register address 46 or 47. compilePhase5 turns it into bit
        /// 1 of byte 0x7F3.
        /// </summary>
        bool scopeIndexIsUsed = false;

        /// <summary>
        /// Reset to 0 by CompileProgram and raised to at least 110 by Memory990InValid. Nothing
        /// else in this class writes it.
        /// </summary>
        public int CompilerMinVersion = 0;
        /// <summary>
        /// Reset to 0 by CompileProgram and raised to at least 110 by Memory990InValid, in step
        /// with CompilerMinVersion.
        /// </summary>
        public int CompilerMinVersionHVAC = 0;

        /// <summary>
        /// Highest minVersion over all blocks in the last compile, read through MinPlcVersion.
        /// </summary>
        int minPlcVersion = 0;
        /// <summary>
        /// Highest minVersionHVAC over all blocks in the last compile, read through
        /// MinHVACPlcVersion.
        /// </summary>
        int minHVACPlcVersion = 0;

        /// <summary>
        /// Copied to bytes 0x7FA and 0x7FB by compilePhase5 and versionProgram, so it is written
        /// again on every recompile.
        /// </summary>
        int plcVersion;
        /// <summary>
        /// Copied to bytes 0x7FC and 0x7FD by compilePhase5 and userIDProgram, so it is written
        /// again on every recompile.
        /// </summary>
        int plcId;

        /// <summary>
        /// Once true, it stays true until a caller sets it back to false; nothing in this class
        /// clears it.
        /// </summary>
        public bool FlashOverflow
        {
            get
            {
                return flashOverflow;
            }
            set
            {
                flashOverflow = value;
            }
        }

        /// <summary>
        /// Once true, it stays true until a caller sets it back to false; nothing in this class
        /// clears it.
        /// </summary>
        public bool RAMOverflow
        {
            get
            {
                return ramOverflow;
            }
            set
            {
                ramOverflow = value;
            }
        }

        /// <summary>
        /// Highest minVersion among all blocks of the last CompileProgram call, or 0 if the list
        /// was empty.
        /// </summary>
        public int MinPlcVersion
        {
            get
            {
                return minPlcVersion;
            }
        }

        /// <summary>
        /// Highest minVersionHVAC among all blocks of the last CompileProgram call, or 0 if the
        /// list was empty.
        /// </summary>
        public int MinHVACPlcVersion
        {
            get
            {
                return minHVACPlcVersion;
            }
        }

        /// <summary>
        /// Pairs of RAM address (key) and 16-bit value, one per distinct constant.
        /// CheckConstantList searches the values, so equal constants share one RAM word. After
        /// CompileProgram starts the table, the first entry is value 1 at the RAM start address.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<UInt16, UInt16> > constantList = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<UInt16, UInt16>>();

        //#########################################
        // class constructor
        //#########################################

        public PlcCompiler(
            DriveDefinition driveDefition, 
            int[] unicodes
            )
        {
            driveDef = driveDefition;

            // The image size is fixed here from flashMemorySizeInWords. CompileProgram zeroes and
            // reuses this same array on every call.
            compiledProgram = new Byte[driveDef.plcDescriptions[0].flashMemorySizeInWords * 2];
            blocksIndicies = new System.Collections.Generic.List<plcCompiledBlockIndexer>();

            compiledProgramIndex = 0;               // pointer at index 0
            constantMemoryCount = 0;                // constant memory starts at 0

            // The array is kept by reference. ConvertUnicodeToASCcode reads it for every character
            // above 0xFF.
            CharacterConverter = unicodes;

        }

        //#########################################
        // main compilation function
        //#########################################

        public bool CompileProgram(System.Collections.Generic.List<PlcContainerFunctionBlock> container, string programName)
        {

            // Every counter and flag a previous compile may have set is reset here. plcError,
            // FlashOverflow and RAMOverflow are not reset, so an earlier error stays until
            // MemoryUsageValid reports it.
            paramcount = 0;
            param_Display_Count = 0;
            paramsignbyte = 0;

            minPlcVersion = 0;
            minHVACPlcVersion = 0;

            CompilerMinVersion = 0;
            CompilerMinVersionHVAC = 0;

            unicodeParam = false;
            scopeIndexIsUsed = false;

            // Cleared so that constants from a previous program are not matched when RAM addresses
            // are given out for this one.
            constantList.Clear();

            // Any exception below is swallowed by the catch, which only sets plcError. That
            // includes the explicit throws for unknown constant types and Convert.ToByte overflow
            // on values above 255. The method returns true either way.
            try
            {

                // clear program space
                constantMemoryCount = 0;
                blocksIndicies.Clear();

                // The whole image is zeroed. This also clears the lock word at 0x7F8 that
                // lockProgram writes. Phase 1 relies on the zero bytes when it ORs packed bit
                // fields into place.
                for (int i = 0; i < compiledProgram.Length; i++)
                {
                    compiledProgram[i] = 0x00;
                }

                // Bytes 0 and 1 are kept for the word index of the constant-count word, written
                // once all blocks are laid out. The name header starts at byte 2.
                Int32 writePointer = 2;

                // set pointer to end of program pointer
                compiledProgramIndex = writePointer;

                // RAM addresses are given out from this start. The first one goes to the built-in
                // constant 1, which phase 3 also uses for an unconnected enable input.
                ramVariableMemoryStart = Convert.ToInt16(driveDef.plcDescriptions[0].ramMemoryStartPointInWords);
                ramVariableMemoryIndex = ramVariableMemoryStart;

                // Each name character takes one byte. Convert.ToByte throws for any character
                // above 255, and the catch turns that into plcError.
                char[] stringToCompile = programName.ToCharArray();

                // store string description Marker
                compiledProgram[writePointer++] = 0x01;

                // store string size in double bytes including null and with segment padding 
                compiledProgram[writePointer++] = (byte)(1 + stringToCompile.Length / 2 + stringToCompile.Length % 2);

                // The size byte counts words including the marker and size bytes. Example: "ABC"
                // gives 1 + 1 + 1 = 3 words, so bytes 2 to 7 hold the marker, the size, the three
                // characters and one zero byte left by the padding below.
                for (int i = 0; i < stringToCompile.Length; i++)
                {
                    compiledProgram[writePointer++] = Convert.ToByte(stringToCompile[i]);
                }

                // elements are double byte or double bytes size, if size if odd the
                // second byte of the last element in string has to be skipped 
                if (writePointer % 2 != 0)
                {
                    // Pads to an even byte so the first block starts on a word boundary. For "ABC"
                    // the pointer moves from 7 to 8.
                    writePointer++;
                }

                // set pointer to start point
                compiledProgramIndex = writePointer;

                // loop begin
                foreach (PlcContainerFunctionBlock block in container)
                {

                    // get minimum compiler version
                    if (block.Wrapper.PlcEntry.minVersion > minPlcVersion)
                        minPlcVersion = block.Wrapper.PlcEntry.minVersion;

                    // Only the maxima are kept, taken over blocks of every type. The same first
                    // pass adds each function block's size to writePointer without writing
                    // anything, so afterwards writePointer is the byte just past the last function
                    // block. An odd size would break word alignment and is only flagged.
                    if (block.Wrapper.PlcEntry.minVersionHVAC > minHVACPlcVersion)
                        minHVACPlcVersion = block.Wrapper.PlcEntry.minVersionHVAC;

                    // check dynamic options
                    if (block.Wrapper.PlcEntry.type == plcEntryType.Function)
                    {
                        // calculate function bytes
                        writePointer += calculateBlockCompileSize(block);

                        // write compiled program, block start pointers, if dynamic pins have blocks attached
                        if (writePointer % 2 != 0)
                            plcError = true;

                        // check parameters for unicode letters here
                        if (block.Wrapper.PlcEntry.id == 2 || block.Wrapper.PlcEntry.id == 3)
                        {
                            // The scan stops for good once any id 2 or 3 description has a
                            // character still above 255 after conversion. From then on every
                            // parameter description is stored at two bytes per character.
                            if (!unicodeParam)
                            {
                                // parameters could have unicode labels
                                System.String paramString = block.Wrapper.getPropertyInternalValue("propertyStringDescription") as System.String;

                                char[] chars = paramString.ToCharArray();

                                for (int p = 0; p < chars.Length; p++)
                                {
                                    int language = 0;
                                    // A code point with no table entry keeps its value, so it
                                    // stays above 255 and triggers the two-byte layout.
                                    chars[p] = (char)ConvertUnicodeToASCcode(chars[p], out language);

                                    if (chars[p] > 255)
                                    {
                                        // One such character is enough. The flag is never cleared
                                        // within a compile, so later blocks skip the scan.
                                        unicodeParam = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // After the code come two zero bytes at writePointer, the constant count at
                // writePointer + 2, and the constant values from writePointer + 4. Example: code
                // ending at byte 100 puts the count at 102 and the first constant at 104.
                memoryIndex = (writePointer + 4);
                constantMemoryStart = memoryIndex;

                // write zero byte as first memory constant
                compiledProgram[memoryIndex++] = 0x00;

                // write one as second memory constant
                compiledProgram[memoryIndex++] = 0x01;
                // The first constant is the word 0x0001 formed by the two bytes above, placed at
                // the first RAM address. Phase 1 reuses it for any id 251 input of value 1, and
                // phase 3 points unconnected enable inputs at it.
                constantList.Add(new System.Collections.Generic.KeyValuePair<UInt16, UInt16>(
                    Convert.ToUInt16(ramVariableMemoryIndex),
                    Convert.ToUInt16(1)
                ));

                constantMemoryCount++;

                ramVariableMemoryIndex++;

                // compile input blocks
                foreach (PlcContainerFunctionBlock block in container)
                {
                    // Input blocks are handled first. Phase 1 gives each its output address and
                    // allocates constant words for id 251 inputs, and it writes no block code for
                    // them.
                    if (block.Wrapper.PlcEntry.type == plcEntryType.Input)
                    {
                        CompileBlockPhase1(block);
                    }
                }

                // compile blocks in sequence order
                for (int theLoopCount = 1; theLoopCount < 1000; theLoopCount++)
                {
                    // Blocks are written in Sequence_ID order from 1 upward. The loop ends at the
                    // first number no block carries, so a block whose Sequence_ID is 0, or lies
                    // past a gap, is never written. Blocks sharing a number are written in list
                    // order.
                    bool found = false;
                    foreach (PlcContainerFunctionBlock block in container)
                    {
                        if (block.Wrapper.Sequence_ID == theLoopCount)
                        {
                            found = true;
                            CompileBlockPhase1(block);
                        }
                    }

                    if (theLoopCount != 0 && found == false)
                        break;
                }

                // Example: with a display count of 3 and sign bits for slots 0 and 9,
                // paramsignbyte is 0x201. Byte 0x7F5 gets 0x01 and byte 0x7F4 gets 3 * 16 + 2 =
                // 0x32.
                compiledProgram[0x7F5] = (byte)paramsignbyte;
                compiledProgram[0x7F4] = (byte)(param_Display_Count * 16 + ((paramsignbyte >> 8) & 0x000F));
                
                // calculate mem locations here
                int constantWritePointer = writePointer + 2;             // both bytes
                // The header holds the word index of the constant-count word, high byte first.
                // Code ending at byte 100 gives 102 / 2 = 51, stored as 0x00, 0x33.
                // CompileBlockPhase4 and the memory checks read it back.
                compiledProgram[0x00] = (byte)(constantWritePointer / 2 / 256);
                compiledProgram[0x01] = (byte)(constantWritePointer / 2 % 256);

                // store constant size
                compiledProgram[writePointer + 2] = (byte)(constantMemoryCount / 256);
                compiledProgram[writePointer + 3] = (byte)(constantMemoryCount % 256);

                // compile output addresses of function blocks
                foreach (PlcContainerFunctionBlock block in container)
                {
                    // Phase 2 runs for every function block before phase 3 starts, because phase 3
                    // copies output addresses that phase 2 records in other blocks' indexers.
                    if (block.Wrapper.PlcEntry.type == plcEntryType.Function)
                    {
                        CompileBlockPhase2(block);
                    }
                }

                // compile input addresses of function blocks
                foreach (PlcContainerFunctionBlock block in container)
                {
                    if (block.Wrapper.PlcEntry.type == plcEntryType.Function)
                    {
                        CompileBlockPhase3(block);
                    }
                }

                // compile direct input to output moves
                foreach (PlcContainerFunctionBlock block in container)
                {
                    // Phase 4 reads the count-word pointer written above and appends a move after
                    // the code for each input wired straight to an Output block.
                    if (block.Wrapper.PlcEntry.type == plcEntryType.Input)
                    {
                        CompileBlockPhase4(block);
                    }
                    else if (block.Wrapper.PlcEntry.type == plcEntryType.Output && scopeIndexIsUsed == false)
                    {
                        // Scanning stops once register 46 or 47 has been seen on an Output block.
                        if (block.Wrapper.RegisterWrapper.RegisterAddress == 46 ||
                            block.Wrapper.RegisterWrapper.RegisterAddress == 47)
                            scopeIndexIsUsed = true;
                    }
                }

                // Runs last because its checksum must cover every byte written before it.
                compilePhase5();

            }
            catch (System.Exception)
            {
                // Whatever was written before the exception stays in the image.
                this.plcError = true;
            }

            return true;
        }

        /// <summary>
        /// Writes a block's header and every field whose value is known now. Pin, private-address
        /// and filter slots are only stepped over, because phases 2 and 3 fill them later. The
        /// bytes written or skipped must match calculateBlockCompileSize, or the next block will
        /// not start where the size byte says.
        /// </summary>
        public void CompileBlockPhase1(PlcContainerFunctionBlock block)
        {

            // The indexer is registered before anything is written, so phases 2 and 3 can find
            // this block's start offset. Input blocks get one too, holding only their output
            // address.
            plcCompiledBlockIndexer blockIndexer = new plcCompiledBlockIndexer();
            blockIndexer.functionBlock = block;
            blockIndexer.blockStartIndex = compiledProgramIndex;
            blocksIndicies.Add(blockIndexer);

            //#########################################
            // check for pure inputs
            //#########################################

            if (block.Wrapper.PlcEntry.type == plcEntryType.Input)
            {
                // An input other than id 251 publishes its register address as the output of its
                // first valid output pin and writes nothing.
                if (block.Wrapper.PlcEntry.id != 251)
                {
                    blockIndexer.addOutputAddress(new System.Collections.Generic.KeyValuePair<string, int>(block.Wrapper.ValidOutputPins[0].label, block.Wrapper.RegisterWrapper.RegisterAddress));

                    return;
                }

                int newAddress;

                // An id 251 input carries a constant value. If an equal value is already in the
                // table, its RAM word is reused and the block's RegisterAddress is rewritten to
                // it; phase 4 reads that address later. Example: value 1 reuses the RAM start
                // word.
                if (CheckConstantList((UInt16)block.Wrapper.RegisterWrapper.getValue(), out newAddress))
                {
                    block.Wrapper.RegisterWrapper.RegisterAddress = newAddress;

                    blockIndexer.addOutputAddress(new System.Collections.Generic.KeyValuePair<string, int>(block.Wrapper.ValidOutputPins[0].label, newAddress));
                    return;
                }
                else
                {
                    // A new value gets the next RAM word and two big-endian bytes in the constant
                    // table. Example: value 500 is stored as 0x01, 0xF4.
                    constantList.Add(new System.Collections.Generic.KeyValuePair<UInt16, UInt16>(
                        Convert.ToUInt16(ramVariableMemoryIndex),
                        (UInt16)block.Wrapper.RegisterWrapper.getValue()
                    ));

                    compiledProgram[memoryIndex++] = (byte)((UInt16)block.Wrapper.RegisterWrapper.getValue() / 256);
                    compiledProgram[memoryIndex++] = (byte)((UInt16)block.Wrapper.RegisterWrapper.getValue() % 256);

                    block.Wrapper.RegisterWrapper.RegisterAddress = ramVariableMemoryIndex;

                    blockIndexer.addOutputAddress(new System.Collections.Generic.KeyValuePair<string, int>(block.Wrapper.ValidOutputPins[0].label, ramVariableMemoryIndex));

                    // Both counters move together here, so the table count stays equal to the
                    // number of constant words.
                    ramVariableMemoryIndex++;
                    constantMemoryCount++;

                    return;
                }

            }

            // store block id
            compiledProgram[compiledProgramIndex] = BitConverter.GetBytes(block.Wrapper.PlcEntry.id)[0];
            compiledProgramIndex++;

            // store block size in double bytes
            compiledProgram[compiledProgramIndex] = BitConverter.GetBytes(calculateBlockCompileSize(block) / 2)[0];
            // The size byte is in words and includes the two header bytes. It comes from
            // calculateBlockCompileSize, not from what the loop below writes.
            compiledProgramIndex++;

            // store the 2 bytes of enabled input pin
            if (block.Wrapper.HasEnabledInput)
            {
                // The enable-input slot is left zero here and filled by phase 3.
                compiledProgramIndex += 2;
            }

            //#########################################
            // instantiate plc code
            //#########################################
            plcCompilationBlock plcBlock = block.Wrapper.PlcEntry.compilation;

            // Fields narrower than 8 bits are packed into the current byte, high bits first; this
            // counts the bits used in that byte so far.
            int outputPinBits = 0;
            // Value of the propertyDesType constant of an id 105 or 106 block. It decides which of
            // the block's text fields are written.
            int propertyTextType = 0;
            // Byte offset of that propertyDesType byte, so that a later two-byte description can
            // set its bit 7.
            int propertyStoreID = 0;
            // Once a string in this block needs two bytes per character, later strings of the same
            // block use that layout too.
            bool differentTable = false;

            if (plcBlock.plcCompilationValue != null)
            {
                // Values are handled in the order the block's compilation entry lists them. That
                // order fixes the byte layout that calculateBlockCompileSize and phases 2 and 3
                // walk again.
                foreach (plcValue value in plcBlock.plcCompilationValue)
                {
                    //#########################################
                    // get output pin addresses
                    //#########################################

                    // plc output pins are stored as field value name
                    if (value.Item is plcConstant)
                    {
                        // Recorded only for the first constant of the block. It notes the constant
                        // table position at that moment, not a position in the code.
                        if (blockIndexer.constantMemoryIndex == -1)
                        {
                            blockIndexer.constantMemoryIndex = memoryIndex;
                        }

                        plcConstant plcConstantParameter = (plcConstant)value.Item;

                        // get value
                        Object plcConstantValue = block.Wrapper.getPropertyInternalValue(plcConstantParameter.sourceLabel);

                        // check for known constant types
                        // is integer
                        if (plcConstantValue != null && plcConstantValue is int)
                        {
                            int constantVal = (int)plcConstantValue;

                            // Packing example: a 3-bit value 5 then a 5-bit value 2 give 5 << 5 =
                            // 0xA0 and then 2 << 0 = 0x02, so the byte becomes 0xA2 and the index
                            // advances. A value whose shifted form exceeds 255 makes
                            // Convert.ToByte throw.
                            if (value.bits < 8)
                            {
                                outputPinBits += value.bits;
                                compiledProgram[compiledProgramIndex] |= Convert.ToByte(constantVal << (8 - outputPinBits));

                                if (outputPinBits >= 8)
                                {
                                    compiledProgramIndex++;
                                    outputPinBits = 0;
                                }
                            }
                            else if (value.bits == 8)
                            {
                                // store text type
                                if (block.Wrapper.PlcEntry.id == 105 || block.Wrapper.PlcEntry.id == 106)
                                {
                                    // For ids 105 and 106 the propertyDesType value and its
                                    // position are remembered. They decide whether propertyDesList
                                    // and propertyStringDescription are written.
                                    if (plcConstantParameter.sourceLabel == "propertyDesType")
                                    {
                                        propertyTextType = constantVal;

                                        propertyStoreID = compiledProgramIndex;
                                    }
                                }

                                // Convert.ToByte throws for values outside 0 to 255, which ends
                                // the compile through CompileProgram's catch.
                                compiledProgram[compiledProgramIndex++] = Convert.ToByte(constantVal);
                            }
                            else
                            {
                                if ((block.Wrapper.PlcEntry.id == 105 || block.Wrapper.PlcEntry.id == 106))
                                {
                                    // For ids 105 and 106, propertyDesList is left out unless the
                                    // text type is 1.
                                    if (propertyTextType != 1 && plcConstantParameter.sourceLabel == "propertyDesList")
                                    {
                                        continue;
                                    }                                        
                                }

                                // Wider values are written as 16 bits, high byte first. The ushort
                                // cast keeps only the low 16 bits, so -1 is stored as 0xFF, 0xFF.
                                compiledProgram[compiledProgramIndex++] = (byte)((UInt16)constantVal / 256);
                                compiledProgram[compiledProgramIndex++] = (byte)((UInt16)constantVal % 256);
                            }

                            // store parameter information
                            if (block.Wrapper.PlcEntry.id == 2 || block.Wrapper.PlcEntry.id == 3)
                            {
                                // count display requested parameters
                                if ((constantVal + 1 > param_Display_Count) && (int)block.Wrapper.getPropertyInternalValue("Visibility") == 0)
                                    param_Display_Count = constantVal + 1;

                                // Each int constant of an id 2 or 3 block is taken as a slot
                                // number. paramcount, and for blocks with Visibility 0
                                // param_Display_Count, become one more than the highest slot seen.
                                if ((constantVal + 1) > paramcount)
                                    paramcount = constantVal + 1;

                                // A signed block sets the bit for its slot in paramsignbyte and an
                                // unsigned one clears it. Only bits 0 to 11 reach the image.
                                if (block.Wrapper.UnsignedBlock)
                                    paramsignbyte = paramsignbyte & ~(1 << constantVal);
                                else
                                    paramsignbyte = paramsignbyte | (1 << constantVal);

                                // Slot records sit at fixed offsets counting down from the end of
                                // the image, 24 bytes each: slot 0 spans 2008 to 2031 and slot 1
                                // spans 1984 to 2007. Each holds a limit word, a units byte, a
                                // decimal places byte, then 20 description bytes from 2012 - 24 *
                                // slot.
                                object propertyLimit = block.Wrapper.getPropertyInternalValue("Limit");
                                if (propertyLimit != null && propertyLimit is int)
                                {
                                    int limit = (int)propertyLimit;

                                    compiledProgram[2008 - (24 * constantVal)] = (byte)((UInt16)limit / 256);
                                    compiledProgram[2009 - (24 * constantVal)] = (byte)((UInt16)limit % 256);
                                }

                                compiledProgram[2010 - (24 * constantVal)] = Convert.ToByte(block.Wrapper.getPropertyInternalValue("propertyUnits"));
                                compiledProgram[2011 - (24 * constantVal)] = Convert.ToByte(block.Wrapper.getPropertyInternalValue("propertyDecimalPlaces"));

                                // store letters in memory
                                System.String paramString = block.Wrapper.getPropertyInternalValue("propertyStringDescription") as System.String;

                                char[] chars = paramString.ToCharArray();

                                // set param language
                                for (int p = 0; p < chars.Length; p++)
                                {
                                    int language = 0;
                                    chars[p] = (char)ConvertUnicodeToASCcode(chars[p], out language);

                                    // The last character with a nonzero language wins. Its
                                    // language goes into the low nibble of byte 0x7F2, and the
                                    // assignment overwrites the whole byte.
                                    if(language > 0)
                                        compiledProgram[0x07F2] = (byte)(language & 0x0F);

                                }

                                // One-byte layout: every character is written, one byte each, and
                                // 20 characters fill the slot's description area.
                                if (!unicodeParam)
                                {
                                    for (int p = 0; p < chars.Length; p++)
                                    {
                                        compiledProgram[(p + 2012) - (24 * constantVal)] = Convert.ToByte(chars[p]);
                                    }

                                    compiledProgram[0x7F3] = (byte) (compiledProgram[0x7F3] & 0x7F);
                                }
                                else
                                {
                                    // max length 10 characters
                                    int copyLength = Math.Min(chars.Length, 10);

                                    for(int p = 0; p < copyLength; p++)
                                    {
                                        compiledProgram[(2 * p + 2012) - (24 * constantVal)] = Convert.ToByte(chars[p] % 256);
                                        compiledProgram[(2 * p + 1 + 2012) - (24 * constantVal)] = Convert.ToByte(chars[p] / 256);
                                    }

                                    compiledProgram[0x7F3] = (byte)(compiledProgram[0x7F3] | 0x80);
                                }
                            }

                        }

                        // is string
                        else if (plcConstantValue != null && plcConstantValue is String)
                        {
                            // For ids 105 and 106, a nonzero text type drops
                            // propertyStringDescription.
                            if ((block.Wrapper.PlcEntry.id == 105 || block.Wrapper.PlcEntry.id == 106) && (propertyTextType != 0 &&
                                (plcConstantParameter.sourceLabel == "propertyStringDescription")))
                            {
                                continue;
                            }
                            else
                            {
                                // write string to memory
                                String theConstantString = plcConstantValue as String;

                                char[] chars = theConstantString.ToCharArray();

                                for (int i = 0; i < chars.Length; i++)
                                {
                                    int language = 0;
                                    // Conversion stops at the first character still above 255
                                    // after the table lookup. Characters after it keep their
                                    // original code points.
                                    chars[i] = (char)ConvertUnicodeToASCcode(chars[i], out language);

                                    if (chars[i] > 255)
                                    {
                                        if (block.Wrapper.PlcEntry.id == 105 || block.Wrapper.PlcEntry.id == 106)
                                        {
                                            if (propertyTextType == 0)
                                            {
                                                if (plcConstantParameter.sourceLabel == "propertyStringDescription")
                                                {
                                                    // With text type 0, bit 7 of the stored
                                                    // propertyDesType byte marks a two-byte description.
                                                    compiledProgram[propertyStoreID] |= 0x80;
                                                }

                                            }
                                        }

                                        differentTable = true;

                                        break;
                                    }
                                }


                                // Two-byte strings store each character low byte first. Example:
                                // "AB" takes 2 + 1 terminator + 1 pad = 4 bytes, or 4 + 1 + 1 = 6
                                // bytes in the two-byte layout.
                                for (int p = 0; p < chars.Length; p++)
                                {
                                    if (differentTable)
                                    {
                                        compiledProgram[compiledProgramIndex++] = Convert.ToByte(chars[p] % 256);
                                        compiledProgram[compiledProgramIndex++] = Convert.ToByte(chars[p] / 256);
                                    }
                                    else
                                        compiledProgram[compiledProgramIndex++] = Convert.ToByte(chars[p]);
                                }

                                // string terminator
                                compiledProgram[compiledProgramIndex++] = STRING_END_CHAR;

                                // pad string with zero
                                if (compiledProgramIndex % 2 != 0)
                                    compiledProgramIndex++;

                            }
                        }
                        else
                        {
                            // A null value, or one that is neither int nor string, ends the whole
                            // compile through the catch in CompileProgram.
                            plcError = true;
                            throw new System.Exception("Unkown type of plc constant wrapper");
                        }
                    }

                    // look up table values
                    else if (value.Item is plcLookUpTableValue)
                    {
                        // Each lookup entry becomes one big-endian word.
                        if (block.Wrapper.LookUpList != null)
                        {
                            foreach (PlcFunctionBlockLoopUp loopUp in block.Wrapper.LookUpList)
                            {
                                compiledProgram[compiledProgramIndex++] = (byte)((UInt16)loopUp.Value / 256);
                                compiledProgram[compiledProgramIndex++] = (byte)((UInt16)loopUp.Value % 256);
                            }
                        }
                    }

                    // interpolation table values
                    else if (value.Item is interpolationValue)
                    {
                        // All indexes come first and then all values, so n entries take 4n bytes,
                        // with the values starting 2n bytes in.
                        if (block.Wrapper.InterpolationList != null)
                        {
                            foreach (PlcFunctionBlockInterpolation interpolator in block.Wrapper.InterpolationList)
                            {
                                compiledProgram[compiledProgramIndex++] = (byte)((UInt16)interpolator.Index / 256);
                                compiledProgram[compiledProgramIndex++] = (byte)((UInt16)interpolator.Index % 256);
                            }

                            foreach (PlcFunctionBlockInterpolation interpolator in block.Wrapper.InterpolationList)
                            {
                                compiledProgram[compiledProgramIndex++] = (byte)((UInt16)interpolator.Value / 256);
                                compiledProgram[compiledProgramIndex++] = (byte)((UInt16)interpolator.Value % 256);
                            }
                        }
                    }

                    // read modbus slave value
                    else if (value.Item is readModbusValue)
                    {
                        // Six bytes: four fields stored as single bytes (only their low byte),
                        // then the register address high byte first.
                        if (block.Wrapper.ReadModbusList != null)
                        {
                            compiledProgram[compiledProgramIndex++] = (byte)block.Wrapper.ReadModbusList.PollLength;
                            compiledProgram[compiledProgramIndex++] = (byte)block.Wrapper.ReadModbusList.MemoryStartAdr;
                            compiledProgram[compiledProgramIndex++] = (byte)block.Wrapper.ReadModbusList.PollsNum;
                            compiledProgram[compiledProgramIndex++] = (byte)block.Wrapper.ReadModbusList.SlaveAdr;
                            compiledProgram[compiledProgramIndex++] = (byte)((UInt16)block.Wrapper.ReadModbusList.RegisterAdr / 256);
                            compiledProgram[compiledProgramIndex++] = (byte)((UInt16)block.Wrapper.ReadModbusList.RegisterAdr % 256);
                        }
                    }

                    // write modbus slave value
                    else if (value.Item is writeModbusValue)
                    {
                        // Four bytes: the poll count and slave address as single bytes, then the
                        // register address high byte first.
                        if (block.Wrapper.WriteModbusList != null)
                        {
                            compiledProgram[compiledProgramIndex++] = (byte)block.Wrapper.WriteModbusList.PollsNum;
                            compiledProgram[compiledProgramIndex++] = (byte)block.Wrapper.WriteModbusList.SlaveAdr;
                            compiledProgram[compiledProgramIndex++] = (byte)((UInt16)block.Wrapper.WriteModbusList.RegisterAdr / 256);
                            compiledProgram[compiledProgramIndex++] = (byte)((UInt16)block.Wrapper.WriteModbusList.RegisterAdr % 256);
                        }
                    }

                    // private addresses
                    else if (value.Item is plcPrivateAddress)
                    {
                        // store two empty bytes
                        compiledProgramIndex += 2;
                    }

                    // Filter value
                    else if (value.Item is filterValue)
                    {
                        // The filter's value count is read from property index 0. Its slots get
                        // RAM addresses in phase 2.
                        int numFilterValues = (int)block.Wrapper.getPropertyInternalValue(0);                        
                        compiledProgramIndex += numFilterValues * 2;

                    }

                    else if (value.Item is plcPinValue)
                    {

                        plcPinValue pin = (plcPinValue)value.Item;

                        // Pins take two bytes per instance, left zero for phase 2 (outputs) and
                        // phase 3 (inputs).
                        int pinDynamicIncrement = block.Wrapper.GetPinCount(pin.pinLabel);

                        compiledProgramIndex += (2 * pinDynamicIncrement);

                    }

                    else if (value.Item is plcSignFlag)
                    {
                        // Sign flag byte: 0 for an unsigned block, 1 otherwise.
                        if (block.Wrapper.UnsignedBlock)
                            compiledProgram[compiledProgramIndex++] = (byte)0x00;
                        else
                            compiledProgram[compiledProgramIndex++] = (byte)0x01;
                    }

                    else if (value.Item is plcReserved && block.Wrapper.PlcEntry.id != 2 && block.Wrapper.PlcEntry.id != 3)
                    {
                        // store reserved bits
                        if (value.bits < 8)
                        {
                            // Reserved fields write nothing: the bytes are already zero, so only
                            // the position advances. Blocks with id 2 or 3 skip reserved fields
                            // here.
                            outputPinBits += value.bits;

                            compiledProgram[compiledProgramIndex] |= 0x00;

                            if (outputPinBits >= 8)
                            {
                                compiledProgramIndex++;
                                outputPinBits = 0;
                            }
                        }

                        else if (value.bits == 8)
                        {
                            compiledProgramIndex++;
                        }

                        else if (value.bits == 16)
                        {
                            compiledProgramIndex += 2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the block's layout again from its phase 1 start. It writes output pin addresses,
        /// private RAM words and filter RAM words, and steps over every other field by its size.
        /// </summary>
        public void CompileBlockPhase2(PlcContainerFunctionBlock block)
        {
            plcCompiledBlockIndexer blockIndexer = null;

            // If several indexers match, the last one wins. If none matches, blockIndexer stays
            // null and the next line throws, which CompileProgram's catch turns into plcError.
            foreach (plcCompiledBlockIndexer indexer in this.blocksIndicies)
            {
                if (indexer.functionBlock.Equals(block))
                {
                    blockIndexer = indexer;
                }
            }

            int progCounter = blockIndexer.blockStartIndex;     // set correct offset

            int outputPinBits = 0;
            bool differentTable = false;

            //#########################################
            // check for enabled input pin
            //#########################################
            if (block.Wrapper.PlcEntry.InputEnablePin)
            {
                // Skips the id and size bytes, plus the enable slot when the entry declares an
                // enable pin.
                progCounter += 4;
            }
            else
            {
                progCounter += 2;
            }

            // set up start point data
            if (block.Wrapper.PlcEntry.compilation.plcCompilationValue != null)
            {
                foreach (plcValue value in block.Wrapper.PlcEntry.compilation.plcCompilationValue)
                {
                    //#########################################
                    // get output pin addresses
                    //#########################################

                    if (value.Item is plcPinValue)
                    {
                        plcPinValue pin = (plcPinValue)value.Item;
                        string pinName = pin.pinLabel;
                        bool foundTheOutput = false;

                        // For a dynamic pin each instance has its own name. A name not among the
                        // valid output pins belongs to an input and is left for phase 3.
                        for (int i = 0; i < block.Wrapper.GetPinCount(pin.pinLabel); i++)
                        {
                            if (block.Wrapper.isDynamicPin(pin.pinLabel))
                            {
                                pinName = block.Wrapper.getDynamicPinStringName(pin.pinLabel, i);
                            }

                            // plc output pins are stored as field value name
                            foreach (plcPin outputPin in block.Wrapper.ValidOutputPins)
                            {
                                if (pinName.Equals(outputPin.label))
                                {
                                    foundTheOutput = true;

                                    // this is the pin we are looking for
                                    int outputIndex = block.Wrapper.getOutputPinIndex(outputPin.label);

                                    System.Collections.Generic.List<PlcContainerFunctionBlock> linkedBlocks = block.OutputPins[outputIndex];

                                    // There may be multiple outputs attached to this, in case of wrappers we need
                                    // to find the output one

                                    PlcRegisterEntryWrapper theWrapper = null;

                                    // Taking element 0 throws if the output has no linked block.
                                    // An Output-type block among the links is preferred; otherwise
                                    // the first link stands.
                                    PlcContainerFunctionBlock firstRegularBlock = linkedBlocks[0];
                                    foreach (PlcContainerFunctionBlock theBlock in linkedBlocks)
                                    {
                                        if (theBlock.Wrapper.PlcEntry.type == plcEntryType.Output)
                                        {
                                            firstRegularBlock = theBlock;
                                            break;
                                        }
                                    }

                                    // When the pin is wired to an Output block, it writes straight
                                    // to that register, so no RAM word is spent.
                                    if (firstRegularBlock.Wrapper.PlcEntry.type == plcEntryType.Output)
                                    {
                                        theWrapper = firstRegularBlock.Wrapper.RegisterWrapper;

                                        blockIndexer.addOutputAddress(new System.Collections.Generic.KeyValuePair<string, int>(outputPin.label, theWrapper.RegisterAddress));

                                        // store memory address
                                        compiledProgram[progCounter++] = (byte)(theWrapper.RegisterAddress / 256);
                                        compiledProgram[progCounter++] = (byte)(theWrapper.RegisterAddress % 256);
                                    }
                                    else
                                    {
                                        // create new ram variable
                                        if (blockIndexer.pinMemoryIndex == -1)
                                        {
                                            // Noted once per block, from the constant table
                                            // pointer.
                                            blockIndexer.pinMemoryIndex = memoryIndex;
                                        }

                                        // Otherwise the pin gets a fresh RAM word. It is recorded
                                        // in the indexer so that phase 3 of each consuming block
                                        // copies the same address.
                                        blockIndexer.addOutputAddress(new System.Collections.Generic.KeyValuePair<string, int>(outputPin.label, ramVariableMemoryIndex));

                                        // store memory address
                                        compiledProgram[progCounter++] = (byte)(ramVariableMemoryIndex / 256);
                                        compiledProgram[progCounter++] = (byte)(ramVariableMemoryIndex % 256);
                                        ramVariableMemoryIndex++;
                                    }
                                }
                            }
                        }

                        if (!foundTheOutput)
                        {
                            // step over
                            int pinDynamicIncrement = block.Wrapper.GetPinCount(pin.pinLabel);
                            // Not an output pin: step over all its instances to stay aligned with
                            // phase 1.
                            progCounter += (pinDynamicIncrement * 2);
                        }
                    }

                    else if (value.Item is plcPrivateAddress)
                    {
                        // store private address variable

                        compiledProgram[progCounter++] = (byte)(ramVariableMemoryIndex / 256);
                        // Each private address gets its own RAM word, shared with no other block.
                        compiledProgram[progCounter++] = (byte)(ramVariableMemoryIndex % 256);
                        ramVariableMemoryIndex++;
                    }

                    else if (value.Item is plcLookUpTableValue)
                    {
                        progCounter += 2*block.Wrapper.LookUpList.Count;
                    }

                    // interpolation address values
                    else if (value.Item is interpolationValue)
                    {
                        // 4 bytes per value
                        progCounter += 4 * block.Wrapper.InterpolationList.Count;
                    }

                    // read modbus slave value
                    else if (value.Item is readModbusValue)
                    {
                        // 6 bytes for one read command
                        progCounter += 6;
                    }

                    // write modbus slave value
                    else if (value.Item is writeModbusValue)
                    {
                        // 4 bytes for one write command
                        progCounter += 4;
                    }

                    // Filter Function
                    else if (value.Item is filterValue)
                    {
                        // Each filter slot gets a fresh RAM word. The count comes from property
                        // index 0, as in phase 1.
                        int valueCount = (int) block.Wrapper.getPropertyInternalValue(0);

                        for (int p = 0; p < valueCount; p++)
                        {
                            compiledProgram[progCounter++] = (byte)(ramVariableMemoryIndex / 256);
                            compiledProgram[progCounter++] = (byte)(ramVariableMemoryIndex % 256);
                            ramVariableMemoryIndex++;
                        }
                    }

                    else if (value.Item is plcConstant)
                    {
                        // Constants are re-read from the block's properties to recompute how many
                        // bytes phase 1 wrote for each. Strings go through stringFieldLength;
                        // appending STRING_END_CHAR adds one character, standing for the
                        // terminator byte.
                        plcConstant plcConstantParameter = value.Item as plcConstant;

                        // get value
                        Object plcConstantValue = block.Wrapper.getPropertyInternalValue(plcConstantParameter.sourceLabel);

                        // check for known constant types
                        // is integer
                        if (plcConstantValue != null && plcConstantValue is int)
                        {

                            // count output pin bits
                            if (value.bits < 8)
                            {
                                // Bit fields advance one byte per 8 bits and carry any remainder
                                // to the next field.
                                outputPinBits += value.bits;

                                if (outputPinBits >= 8)
                                {
                                    outputPinBits -= 8;
                                    progCounter++;
                                }

                            }
                            else if (value.bits == 8)
                            {
                                progCounter++;
                            }
                            else
                            {
                                progCounter += 2;
                            }


                        }

                        // is string
                        else if (plcConstantValue != null && plcConstantValue is String)
                        {

                            // write string to memory
                            String str = plcConstantValue as String;

                            // add string determinator
                            str = str + STRING_END_CHAR;

                            // store string terminator
                            progCounter += stringFieldLength(str, ref differentTable);

                            // pad string with zero if it is already not even padded, remember that zero char is odd padded already
                            if (progCounter % 2 != 0)                    // recheck for even and increment accordingly
                                progCounter++;
                        }
                        else
                        {
                            // A null value or an unknown type throws, ending the compile through
                            // CompileProgram's catch.
                            plcError = true;
                            throw new System.Exception("Unkown object type of plc constant wrapper");
                        }
                    }

                    else if (value.Item is plcSignFlag)
                    {
                        progCounter++;
                    }

                    else if (value.Item is plcReserved)
                    {
                        // store reserved bits
                        if (value.bits < 8)
                        {
                            outputPinBits += value.bits;

                            if (outputPinBits >= 8)
                            {
                                outputPinBits -= 8;
                                progCounter++;
                            }
                        }

                        else if (value.bits == 8)
                        {
                            progCounter++;
                        }

                        else if (value.bits == 16)
                        {
                            progCounter += 2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the block's enable slot and every input pin slot with the address its source block
        /// published. The addresses come from indexers built in phases 1 and 2; all other fields
        /// are only stepped over.
        /// </summary>
        public void CompileBlockPhase3(PlcContainerFunctionBlock block)
        {
            plcCompiledBlockIndexer blockIndexer = null;

            foreach (plcCompiledBlockIndexer indexer in this.blocksIndicies)
            {
                if (indexer.functionBlock.Equals(block))
                {
                    blockIndexer = indexer;
                }
            }

            int outputPinBits = 0;
            bool differentTable = false;

            // locate output memory address and set both pointers accordingly
            int progCounter = blockIndexer.blockStartIndex + 2;     // set correct offset

            //#########################################
            // check for enabled input pin
            //#########################################
            if (block.Wrapper.HasEnabledInput)
            {

                // A connected enable input copies its source's published address. An unconnected
                // one points at the RAM start word, which holds the built-in constant 1.
                if (block.IsInputPinConnected)
                {
                    // get output pin name
                    string outputName = DriveSupport.INPUT_ENABLE_PIN_NAME;
                    // Name of the source block's output pin, used as the key into that block's
                    // recorded addresses.
                    string outputLinkAddress = block.getLinkedOutputPinName(outputName);

                    // find the index of output block inside the inputs array
                    int outputPinIndex = block.linkOutputIndex(outputName);

                    // iterate through indexes
                    for (int i = 0; i < blocksIndicies.Count; i++)
                    {
                        // If no indexer matches, nothing is written and progCounter does not
                        // advance.
                        if (blocksIndicies[i].functionBlock.Equals(block.InputPins[outputPinIndex]))
                        {
                            // write address of output
                            int outputAddress = blocksIndicies[i].getPinOutputAddress(outputLinkAddress);

                            // store memory address
                            compiledProgram[progCounter++] = (byte)(outputAddress / 256);
                            compiledProgram[progCounter++] = (byte)(outputAddress % 256);
                        }
                    }
                }
                else
                {
                    // store memory address, assume bit 0 to be on
                    compiledProgram[progCounter++] = (byte)(ramVariableMemoryStart / 256);
                    compiledProgram[progCounter++] = (byte)(ramVariableMemoryStart % 256);
                }
            }

            // set up start point data
            if (block.Wrapper.PlcEntry.compilation.plcCompilationValue != null)
            {
                // Offsets advance in the same order phase 1 used, so each input slot lands on the
                // bytes phase 1 skipped for it.
                foreach (plcValue value in block.Wrapper.PlcEntry.compilation.plcCompilationValue)
                {
                    //#########################################
                    // get output pin addresses
                    //#########################################
                    bool foundTheOutput = false;

                    if (value.Item is plcPinValue)
                    {
                        plcPinValue pin = (plcPinValue)value.Item;

                        // sourcePinName keeps the declared label. pinName is reset to it for each
                        // valid input pin because the dynamic branch overwrites it.
                        string sourcePinName = pin.pinLabel;
                        string pinName = pin.pinLabel;

                        // look for output pin
                        foreach (plcPin validPin in block.Wrapper.ValidInputPins)
                        {
                            pinName = sourcePinName;
                            // pin name is free type string e.g. "Block Instance Input1"
                            if (block.Wrapper.isDynamicPin(pinName))
                            {
                                // Dynamic inputs: every valid input pin is compared with every
                                // instance name, so addresses are written in the order of
                                // ValidInputPins.
                                for (int i = 0; i < block.Wrapper.GetPinCount(pin.pinLabel); i++)
                                {
                                    pinName = block.Wrapper.getDynamicPinStringName(pin.pinLabel, i);

                                    if (validPin.label.Equals(pinName))
                                    {
                                        // get output pin name
                                        string outputLinkAddress = blockIndexer.functionBlock.getLinkedOutputPinName(pinName);

                                        // find the index of output block inside the inputs array
                                        int outputPinIndex = block.linkOutputIndex(pinName);

                                        // iterate through indexes
                                        for (int theBlockPointer = 0; theBlockPointer < blocksIndicies.Count; theBlockPointer++)
                                        {
                                            if (blocksIndicies[theBlockPointer].functionBlock.Equals(block.InputPins[outputPinIndex]))
                                            {
                                                foundTheOutput = true;

                                                // write address of output
                                                int outputAddress = blocksIndicies[theBlockPointer].getPinOutputAddress(outputLinkAddress);

                                                // store memory address
                                                compiledProgram[progCounter++] = (byte)(outputAddress / 256);
                                                compiledProgram[progCounter++] = (byte)(outputAddress % 256);
                                            }
                                        }
                                    }
                                }
                            }

                            else if (validPin.label.Equals(pinName))
                            {
                                // get output pin name
                                string outputLinkAddress = blockIndexer.functionBlock.getLinkedOutputPinName(pinName);

                                // find the index of output block inside the inputs array
                                int outputPinIndex = block.linkOutputIndex(pinName);

                                // iterate through indexes
                                for (int theBlockPointer = 0; theBlockPointer < blocksIndicies.Count; theBlockPointer++)
                                {
                                    if (blocksIndicies[theBlockPointer].functionBlock.Equals(block.InputPins[outputPinIndex]))
                                    {
                                        foundTheOutput = true;

                                        // write address of output
                                        int outputAddress = blocksIndicies[theBlockPointer].getPinOutputAddress(outputLinkAddress);

                                        // store memory address
                                        compiledProgram[progCounter++] = (byte)(outputAddress / 256);
                                        compiledProgram[progCounter++] = (byte)(outputAddress % 256);
                                        // Non-dynamic pin: the first matching source is written,
                                        // and the search over valid pins ends.
                                        break;
                                    }
                                }
                                break;
                            }
                        }

                        // Output pins, and inputs with no matching source, are stepped over, so
                        // the slots written by phase 2 stay untouched.
                        if (!foundTheOutput)
                        {
                            // step over the empty one
                            progCounter += block.Wrapper.GetPinCount(sourcePinName) * 2;
                        }
                    }
                    //#########################################
                    // move over private variable
                    //#########################################
                    else
                    {
                        // The remaining field kinds are stepped over by their sizes; nothing is
                        // written for them.
                        if (value.Item is plcPrivateAddress)
                        {
                            progCounter += 2;
                        }

                        // look up table values
                        else if (value.Item is plcLookUpTableValue)
                        {
                            progCounter += 2 * block.Wrapper.LookUpList.Count;
                        }

                        // interpolation table values
                        else if (value.Item is interpolationValue)
                        {
                            progCounter += 4 * block.Wrapper.InterpolationList.Count;
                        }

                        else if (value.Item is filterValue)
                        {
                            int valueCount = (int)block.Wrapper.getPropertyInternalValue(0);
                            progCounter += 2 * valueCount;
                        }


                        if (value.Item is plcConstant)
                        {
                            plcConstant plcConstantParameter = value.Item as plcConstant;

                            // get value
                            Object plcConstantValue = block.Wrapper.getPropertyInternalValue(plcConstantParameter.sourceLabel);

                            // check for known constant types
                            // is integer
                            if (plcConstantValue != null && plcConstantValue is int)
                            {

                                // count output pin bits
                                if (value.bits < 8)
                                {
                                    outputPinBits += value.bits;

                                    if (outputPinBits >= 8)
                                    {
                                        outputPinBits -= 8;
                                        progCounter++;
                                    }

                                }
                                else if (value.bits == 8)
                                {
                                    progCounter++;
                                }
                                else
                                {
                                    progCounter += 2;
                                }


                            }

                            // is string
                            else if (plcConstantValue != null && plcConstantValue is String)
                            {

                                // write string to memory
                                String str = plcConstantValue as String;

                                // add string determinator
                                str = str + STRING_END_CHAR;

                                // store string terminator
                                progCounter += stringFieldLength(str, ref differentTable);

                                // pad string with zero if it is already not even padded, remember that zero char is odd padded already
                                if (progCounter % 2 != 0)                    // recheck for even and increment accordingly
                                    progCounter++;
                            }
                            else
                            {
                                plcError = true;
                                throw new System.Exception("Unkown object type of plc constant wrapper");
                            }
                        }

                        else if (value.Item is plcSignFlag)
                        {
                            progCounter++;
                        }

                        else if (value.Item is plcReserved)
                        {
                            // store reserved bits
                            if (value.bits < 8)
                            {
                                outputPinBits += value.bits;

                                if (outputPinBits >= 8)
                                {
                                    outputPinBits -= 8;
                                    progCounter++;
                                }
                            }

                            else if (value.bits == 8)
                            {
                                progCounter++;
                            }

                            else if (value.bits == 16)
                            {
                                progCounter += 2;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For an input block, appends a move after the block code for each of its pins linked to
        /// an Output block, so the value is copied with no function block in between. Each insert
        /// shifts the constant table up eight bytes and updates the header pointer. The next move's
        /// id and size bytes then land on the previous move's two trailing zero bytes.
        /// </summary>
        public void CompileBlockPhase4(PlcContainerFunctionBlock block)
        {

            //#########################################
            // set up output data
            //#########################################
            if (block.Wrapper.PlcEntry.compilation.plcCompilationValue != null)
            {
                foreach (plcValue value in block.Wrapper.PlcEntry.compilation.plcCompilationValue)
                {
                    //#########################################
                    // get output pin addresses
                    //#########################################
                    if (value.Item is plcPinValue)
                    {
                        plcPinValue pin = (plcPinValue)value.Item;
                        string pinName = pin.pinLabel;

                        // plc output pins are stored as field value name
                        // this is the pin we are looking for
                        int outputIndex = block.Wrapper.getOutputPinIndex(pinName);

                        // Taking element 0 throws if the pin has no link. An Output block among
                        // the links is preferred.
                        System.Collections.Generic.List<PlcContainerFunctionBlock> linkedBlocks = block.OutputPins[outputIndex];

                        // There may be multiple outputs attached to this, in case of wrappers we need
                        // to find the output one

                        PlcRegisterEntryWrapper theWrapper = null;
                        PlcContainerFunctionBlock firstRegularBlock = linkedBlocks[0];
                        foreach (PlcContainerFunctionBlock theBlock in linkedBlocks)
                        {
                            if (theBlock.Wrapper.PlcEntry.type == plcEntryType.Output)
                            {
                                firstRegularBlock = theBlock;
                                break;
                            }
                        }

                        // Only a link to an Output block produces a move; otherwise nothing is
                        // written.
                        if (firstRegularBlock.Wrapper.PlcEntry.type == plcEntryType.Output)
                        {
                            theWrapper = firstRegularBlock.Wrapper.RegisterWrapper;

                            //#########################################
                            // move all bytes of program twice up to store operation at the first memory location
                            //#########################################
                            int lastIndex = compiledProgram[0] * 512 + compiledProgram[1] * 2;
                            // lastIndex is the byte offset of the constant-count word; size covers
                            // that word plus the counted words. Example: header 0x00, 0x33 gives
                            // lastIndex 102, and a count of 3 gives size 3 * 2 + 2 = 8, so bytes
                            // 102 to 109 move to 110 to 117.
                            int size = compiledProgram[lastIndex] * 512 + compiledProgram[lastIndex + 1] * 2 + 2;

                            // Copying from the top down keeps the overlapping source bytes intact
                            // until they are read. i = size moves byte lastIndex + size - 1, and i
                            // = 1 moves byte lastIndex.
                            for (int i = size; i > 0; i--)
                            {
                                compiledProgram[i + lastIndex + 7] = compiledProgram[i + lastIndex - 1];
                            }

                            //#########################################
                            // write instructions to read or write data from/to memory to/from plc/resolution
                            //#########################################
                            if (block.Wrapper.PlcEntry.id == 251)
                            {
                                // The move starts two bytes before lastIndex, on the zero word
                                // that follows the block code, and spans ten bytes up to lastIndex
                                // + 7.
                                compiledProgram[lastIndex - 2] = 0x4d;                  // MOV
                                compiledProgram[lastIndex - 1] = 0x04;                  // size as double bytes
                                compiledProgram[lastIndex] = 0x01;                  // separator between sides flag

                                //#########################################
                                // left
                                //#########################################

                                compiledProgram[lastIndex + 1] = 0x00;                  // MEMSIDE
                                // The left side is the input block's register address; for id 251
                                // this is the RAM word of its constant, set in phase 1. The right
                                // side is the linked Output block's register.
                                compiledProgram[lastIndex + 2] = (byte)(block.Wrapper.RegisterWrapper.RegisterAddress / 256);
                                compiledProgram[lastIndex + 3] = (byte)(block.Wrapper.RegisterWrapper.RegisterAddress % 256);

                                //#########################################
                                // right
                                //#########################################

                                compiledProgram[lastIndex + 4] = (byte)(theWrapper.RegisterAddress / 256);
                                compiledProgram[lastIndex + 5] = (byte)(theWrapper.RegisterAddress % 256);

                                // paddings
                                compiledProgram[lastIndex + 6] = 0x00;      // PAD
                                // These two zero bytes become the word right before the moved
                                // count word, as the zero word was before the insert.
                                compiledProgram[lastIndex + 7] = 0x00;      // PAD

                            }
                            else
                            {
                                // Writes the same ten bytes as the id 251 branch.
                                compiledProgram[lastIndex - 2] = 0x4d;                  // MOV
                                compiledProgram[lastIndex - 1] = 0x04;                  // size as double bytes
                                compiledProgram[lastIndex] = 0x01;                  // separator between sides flag

                                //#########################################
                                // left
                                //#########################################

                                compiledProgram[lastIndex + 1] = 0x00;                  // MEMSIDE
                                compiledProgram[lastIndex + 2] = (byte)(block.Wrapper.RegisterWrapper.RegisterAddress / 256);
                                compiledProgram[lastIndex + 3] = (byte)(block.Wrapper.RegisterWrapper.RegisterAddress % 256);

                                //#########################################
                                // right
                                //#########################################

                                compiledProgram[lastIndex + 4] = (byte)(theWrapper.RegisterAddress / 256);
                                compiledProgram[lastIndex + 5] = (byte)(theWrapper.RegisterAddress % 256);

                                // paddings
                                compiledProgram[lastIndex + 6] = 0x00;      // PAD
                                compiledProgram[lastIndex + 7] = 0x00;      // PAD
                            }

                            //#########################################
                            // do not forget to correct the compiled program offset
                            //#########################################
                            compiledProgram[0] = (byte)((lastIndex + 8) / 2 / 256);
                            // Points the header at the count word's new place: lastIndex 102
                            // becomes 110, stored as word 55.
                            compiledProgram[1] = (byte)((lastIndex + 8) / 2 % 256);

                        }
                    }
                }
            }
        }

        public void compilePhase5()
        {

            // Sets or clears bit 1 of 0x7F3 and keeps the other bits, including bit 7 set by phase
            // 1.
            if (scopeIndexIsUsed == true)
                compiledProgram[0x7F3] = (byte)(compiledProgram[0x7F3] | 0x02);
            else
                compiledProgram[0x7F3] = (byte)(compiledProgram[0x7F3] & 0xFD);

            // Version and id come from the properties, so values set by versionProgram or
            // userIDProgram are written again on every compile.
            compiledProgram[0x7FA] = (byte)(PLCVersion >> 8);
            compiledProgram[0x7FB] = (byte)(PLCVersion & 0x00FF);

            compiledProgram[0x7FC] = (byte)(PLCID >> 8);
            compiledProgram[0x7FD] = (byte)(PLCID & 0x00FF);

            //#########################################
            // calculate and program update check sum
            //#########################################
            programCheckSum();
        }

        /// <summary>
        /// Fills an input pin's slots, located by getProgramRangeIndexOfPin. A source that is an
        /// Input block gives its register address. Any other source has the two address bytes
        /// copied from its own output pin slot, so the input reads the word the source writes.
        /// </summary>
        private void linkInputToOutput(System.String inputPinName, PlcContainerFunctionBlock block)
        {
            plcCompiledBlockIndexer blockIndexer = null;

            foreach (plcCompiledBlockIndexer indexer in this.blocksIndicies)
            {
                if (indexer.functionBlock.Equals(block))
                {
                    blockIndexer = indexer;
                }
            }


            // Returns the byte offset of the pin's first slot and its instance count, or -1 for
            // both when the pin is not found.
            int[] progStartAndLen = getProgramRangeIndexOfPin(inputPinName, blockIndexer);
            int progCounter = progStartAndLen[0];

            string pinName = inputPinName;

            // iterate over dynamic pins
            for (int i = 0; i < progStartAndLen[1]; i++)
            {
                if (block.Wrapper.isDynamicPin(inputPinName))
                {
                    pinName = block.Wrapper.getDynamicPinStringName(inputPinName, i);
                }

                // get output pin name
                string outputLinkAddress = block.getLinkedOutputPinName(pinName);

                // find the index of output block inside the inputs array
                int outputPinIndex = block.linkOutputIndex(pinName);

                // iterate through indexes
                for (int theBlockPointer = 0; theBlockPointer < blocksIndicies.Count; theBlockPointer++)
                {
                    if (blocksIndicies[theBlockPointer].functionBlock.Equals(block.InputPins[outputPinIndex]))
                    {
                        // found the referenced block, check if it is a constant -> overwrite address
                        PlcContainerFunctionBlock referenceBlock = block.InputPins[block.Wrapper.getInputPinIndex(inputPinName)];
                        if (referenceBlock.Wrapper.PlcEntry.type == plcEntryType.Input)
                        {
                            compiledProgram[progCounter++] = (byte)(referenceBlock.Wrapper.RegisterWrapper.RegisterAddress / 256);
                            compiledProgram[progCounter++] = (byte)(referenceBlock.Wrapper.RegisterWrapper.RegisterAddress % 256);
                        }
                        else
                        {
                            // write address of output
                            int[] outputprogStartAndLen = getProgramRangeIndexOfPin(outputLinkAddress, blocksIndicies[theBlockPointer]);

                            int outputAddress = outputprogStartAndLen[0];

                            // Copies the bytes phase 2 wrote into the source's output slot, so
                            // this only gives a real address after phase 2 has run.
                            compiledProgram[progCounter++] = compiledProgram[outputAddress++];
                            compiledProgram[progCounter++] = compiledProgram[outputAddress++];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks a block's layout from its start to find where the named pin's slots begin,
        /// returning {offset, instance count} or {-1, -1}. Other pins advance two bytes each,
        /// private addresses two, filters two per value. Constants are sized as in phase 2, except
        /// that strings count one byte per character.
        /// </summary>
        private int[] getProgramRangeIndexOfPin(System.String pinName, plcCompiledBlockIndexer blockIndexer)
        {
            PlcContainerFunctionBlock block = blockIndexer.functionBlock;

            // Starts past the id and size bytes, plus two more for an enable slot.
            int progCounter = blockIndexer.blockStartIndex + 2;     // set correct offset
            int outputPinBits = 0;

            //#########################################
            // check for enabled input pin
            //#########################################
            if (block.Wrapper.HasEnabledInput)
            {
                progCounter += 2;
            }


            int[] prog = new int[2];

            // set up start point data
            if (block.Wrapper.PlcEntry.compilation.plcCompilationValue != null)
            {
                foreach (plcValue value in block.Wrapper.PlcEntry.compilation.plcCompilationValue)
                {
                    //#########################################
                    // get output pin addresses
                    //#########################################
                    if (value.Item is plcPinValue)
                    {

                        plcPinValue pin = (plcPinValue)value.Item;

                        string plcName = pin.pinLabel;

                        if (block.Wrapper.isDynamicPin(pin.pinLabel))
                        {
                            // Each dynamic instance name is compared with the wanted name. A match
                            // returns the offset reached so far, with GetPinCount of the matched
                            // name.
                            for (int i = 0; i < block.Wrapper.GetPinCount(pin.pinLabel); i++)
                            {
                                plcName = block.Wrapper.getDynamicPinStringName(pin.pinLabel, i);

                                if (plcName.Equals(pinName))
                                {
                                    int differLength = block.Wrapper.GetPinCount(pinName);
                                    prog[0] = progCounter;
                                    prog[1] = differLength;
                                    return prog;
                                }
                                else
                                {
                                    progCounter += 2;
                                }
                            }
                        }
                        else
                        {
                            if (plcName.Equals(pinName))
                            {

                                int differLength = block.Wrapper.GetPinCount(pinName);
                                prog[0] = progCounter;
                                prog[1] = differLength;
                                return prog;
                            }
                            else
                            {
                                progCounter += 2;
                            }
                        }
                    }

                    // private addresses
                    else if (value.Item is plcPrivateAddress)
                    {
                        progCounter += 2;
                    }

                    // Filter Function
                    else if (value.Item is filterValue)
                    {
                        int valueCount = (int)block.Wrapper.getPropertyInternalValue(0);

                        for (int i = 0; i < valueCount; i++)
                        {
                            progCounter += 2;
                        }
                    }

                    //#########################################
                    // move over private variable
                    //#########################################
                    else if (value.Item is plcConstant)
                    {
                        if (value.Item is plcConstant)
                        {
                            plcConstant plcConstantParameter = value.Item as plcConstant;

                            // get value
                            Object plcConstantValue = block.Wrapper.getPropertyInternalValue(plcConstantParameter.sourceLabel);

                            // check for known constant types
                            // is integer
                            if (plcConstantValue is int)
                            {

                                // count output pin bits
                                if (value.bits < 8)
                                {
                                    outputPinBits += value.bits;

                                    if (outputPinBits >= 8)
                                    {
                                        outputPinBits -= 8;
                                        progCounter++;
                                    }

                                }
                                else if (value.bits == 8)
                                {
                                    progCounter++;
                                }
                                else
                                {
                                    progCounter += 2;
                                }


                            }
                            else if (plcConstantValue is String)
                            {
                                // write string to memory
                                String str = plcConstantValue as String;

                                // add string determinator
                                str = str + STRING_END_CHAR;

                                // store string terminator
                                progCounter += str.Length;

                                // pad string with zero if it is already not even padded, remember that zero char is odd padded already
                                if (progCounter % 2 != 0)                    // recheck for even and increment accordingly
                                    progCounter++;
                            }
                            else
                            {
                                // An unknown constant type only sets plcError here; the walk goes
                                // on without advancing.
                                plcError = true;
                            }

                        }


                    }
                    else if (value.Item is plcSignFlag)
                    {
                        progCounter++;
                    }
                    else if (value.Item is plcReserved)
                    {
                        // store reserved bits
                        if (value.bits < 8)
                        {
                            outputPinBits += value.bits;

                            if (outputPinBits >= 8)
                            {
                                outputPinBits -= 8;
                                progCounter++;
                            }
                        }

                        else if (value.bits == 8)
                        {
                            progCounter++;
                        }

                        else if (value.bits == 16)
                        {
                            progCounter += 2;
                        }
                    }
                }
            }

            prog[0] = -1;
            prog[1] = -1;
            return prog;
        }

        /// <summary>
        /// This function calculates the block size in bytes
        /// </summary>
        /// <param name="block">The function block</param>
        /// <returns>Returns a int which is the block size in bytes</returns>
        private int calculateBlockCompileSize(PlcContainerFunctionBlock block)
        {

            //#########################################
            // instantiate plc code
            //#########################################

            plcCompilationBlock plcBlock = block.Wrapper.PlcEntry.compilation;
            // Example: a block with an enable input, one 8-bit constant, two 4-bit constants and
            // two single pins totals 4 + 1 + 1 + 4 = 10 bytes, stored as 5 in the size byte.
            int sizeInBytes = 0;
            int outputPinBits = 0;
            int propertyTextType = 0;
            bool differentTable = false;

            // size of block plus function id = 2 bytes
            if (block.Wrapper.HasEnabledInput)
            {
                sizeInBytes = 4;
            }
            else
            {
                sizeInBytes = 2;
            }

            if (plcBlock.plcCompilationValue != null)
            {
                // Entries are sized in list order, matching the order in which phase 1 writes
                // them.
                foreach (plcValue plcDefinition in plcBlock.plcCompilationValue)
                {
                    //#########################################
                    // plc constants
                    //#########################################
                    if (plcDefinition.Item is plcConstant)
                    {
                        plcConstant plcConstantDef = plcDefinition.Item as plcConstant;

                        // get value
                        Object plcConstantValue = block.Wrapper.getPropertyInternalValue(plcConstantDef.sourceLabel);

                        // check for known constant types
                        // is integer
                        if (plcConstantValue is int)
                        {
                            // For ids 105 and 106, the propertyDesType value is captured when it
                            // is met, so it only affects entries listed after it. propertyDesList
                            // is then left out when that value is 0.
                            if (block.Wrapper.PlcEntry.id == 105 || block.Wrapper.PlcEntry.id == 106)
                            {
                                if (plcConstantDef.sourceLabel == "propertyDesType")
                                {
                                    propertyTextType = (int)block.Wrapper.getPropertyInternalValue(plcConstantDef.sourceLabel);

                                }
                            }

                            if ((block.Wrapper.PlcEntry.id == 105 || block.Wrapper.PlcEntry.id == 106))
                            {
                                if (propertyTextType == 0 && (plcConstantDef.sourceLabel == "propertyDesList"))
                                {
                                    continue;
                                }
                            }

                            // count output pin bits
                            if (plcDefinition.bits < 8)
                            {
                                // Bit fields carry their remainder across entries. Only completed
                                // bytes are counted, so a trailing partial byte adds nothing.
                                outputPinBits += plcDefinition.bits;

                                if (outputPinBits >= 8)
                                {
                                    outputPinBits -= 8;
                                    sizeInBytes++;
                                }

                            }
                            else if (plcDefinition.bits == 8)
                            {
                                sizeInBytes++;
                            }
                            else
                            {
                                sizeInBytes += 2;
                            }


                        }

                        // is string
                        else if (plcConstantValue is String)
                        {
                            // For ids 105 and 106, a nonzero text type drops
                            // propertyStringDescription.
                            if ((block.Wrapper.PlcEntry.id == 105 || block.Wrapper.PlcEntry.id == 106) &&
                                (propertyTextType != 0 && (plcConstantDef.sourceLabel == "propertyStringDescription")))
                            {
                                continue;
                            }

                            // write string to memory
                            String str = plcConstantValue as String;

                            // find out whether we need to have the unicode code page set
                            for (int i = 0; i < str.Length; i++)
                            {
                                int language = 0;
                                // Two-byte mode is chosen when any character is still above 255
                                // after the table lookup. Once chosen, it stays for later strings
                                // of this block.
                                char[] chars = str.ToCharArray();

                                chars[i] = (char)ConvertUnicodeToASCcode(chars[i], out language);

                                if (chars[i] > 255)
                                {
                                    differentTable = true;
                                    break;
                                }
                            }

                            if (differentTable)
                            {
                                // Two-byte strings count 2 bytes per character plus one terminator
                                // byte: "AB" gives 5. One-byte "AB" gives 3. Either is padded so
                                // the running total is even.
                                sizeInBytes += str.Length * 2;
                                sizeInBytes++;
                            }
                            else
                            {
                                // add string determinator
                                str = str + STRING_END_CHAR;
                                // use ascii coding
                                sizeInBytes += str.Length;
                            }

                            // pad string with zero if it is already not even padded, remember that zero char is odd padded already
                            if (sizeInBytes % 2 != 0)                    // recheck for even and increment accordingly
                                sizeInBytes++;
                        }
                        else
                        {
                            // A null value or an unknown type only sets plcError, and the entry
                            // adds no bytes.
                            plcError = true;
                        }
                    }

                    //#########################################
                    // private addresses
                    //#########################################
                    if (plcDefinition.Item is plcPrivateAddress)
                    {
                        sizeInBytes += 2;
                    }

                    //#########################################
                    // look up table values
                    //#########################################
                    if (plcDefinition.Item is plcLookUpTableValue)
                    {
                        sizeInBytes += 2 * block.Wrapper.LookUpList.Count;
                    }

                    //#########################################
                    // interpolation table values
                    //#########################################
                    if (plcDefinition.Item is interpolationValue)
                    {
                        sizeInBytes += 4 * block.Wrapper.InterpolationList.Count;
                    }

                    //#########################################
                    // read modbus slave value
                    //#########################################
                    if (plcDefinition.Item is readModbusValue)
                    {
                        // 6 bytes for one read command
                        sizeInBytes += 6;
                    }

                    //#########################################
                    // write modbus slave value
                    //#########################################
                    if (plcDefinition.Item is writeModbusValue)
                    {
                        // 4 bytes for one write command
                        sizeInBytes += 4;
                    }

                    //#########################################
                    // filter values
                    //#########################################
                    if (plcDefinition.Item is filterValue)
                    {
                        sizeInBytes += 2 * (int)block.Wrapper.getPropertyInternalValue(0);
                    }

                    //#########################################
                    // reserved bits
                    //#########################################
                    if (plcDefinition.Item is plcReserved || plcDefinition.Item is plcSignFlag)
                    {
                        // Reserved fields and the sign flag are sized by their bits, except for
                        // ids 2 and 3, where they add nothing.
                        if (block.Wrapper.PlcEntry.id != 2 && block.Wrapper.PlcEntry.id != 3)
                        {

                            // store reserved bits
                            if (plcDefinition.bits < 8)
                            {
                                outputPinBits += plcDefinition.bits;

                                if (outputPinBits >= 8)
                                {
                                    outputPinBits -= 8;
                                    sizeInBytes++;
                                }
                            }

                            if (plcDefinition.bits == 8)
                            {
                                sizeInBytes++;
                            }
                            else if (plcDefinition.bits == 16)
                            {
                                sizeInBytes += 2;
                            }
                        }

                    }

                    //#########################################
                    // plc pin values
                    //#########################################
                    if (plcDefinition.Item is plcPinValue)
                    {

                        plcPinValue pin = (plcPinValue)plcDefinition.Item;

                        // find address of input in given list
                        if (!pin.pinLabel.Equals(DriveSupport.INPUT_ENABLE_PIN_NAME))
                        {
                            // Two bytes per pin instance. The enable pin is left out because its
                            // slot is already in the header count.
                            sizeInBytes += 2 * block.Wrapper.GetPinCount(pin.pinLabel);
                        }
                    }
                }
            }

            return sizeInBytes;
        }

        /// <summary>
        /// Returns the bytes a string constant takes, given str with one extra character for the
        /// terminator. That is one byte per character, or in two-byte mode two per real character
        /// plus one terminator byte. Example: "AB" plus the terminator has length 3, giving 3, or 2
        /// * 3 - 1 = 5.
        /// </summary>
        private int stringFieldLength(String str, ref bool differentTable)
        {
            // str already ends with its terminator; two-byte mode writes 2 per char plus 1 terminator byte
            for (int i = 0; i < str.Length && !differentTable; i++)
            {
                int language = 0;
                if (ConvertUnicodeToASCcode(str[i], out language) > 255)
                    differentTable = true;
            }

            return differentTable ? str.Length * 2 - 1 : str.Length;
        }

        /// <summary>
        /// Looks up the address recorded for the output pin that pinName is linked to, in the given
        /// block's indexer.
        /// </summary>
        private int getMemoryAddressOutputPin(string pinName, plcCompiledBlockIndexer blockIndexer)
        {
            // get output pin name
            string outputLinkAddress = blockIndexer.functionBlock.getLinkedOutputPinName(pinName);

            // find the memory address of the linked output
            return blockIndexer.getPinOutputAddress(outputLinkAddress);
        }

        //#########################################
        // Get and Set
        //#########################################
        public void DumpCompiledProgram()
        {
        }

        /// <summary>
        /// Returns the live array, not a copy. Later calls to lockProgram, userIDProgram,
        /// versionProgram or CompileProgram change what callers already hold.
        /// </summary>
        public byte[] CompiledProgram
        {
            get
            {
                return compiledProgram;
            }
        }

        /// <summary>
        /// Returns the memory utilization
        /// </summary>
        public void MemoryUsage(out int flashAvailable, out int flashUsed, out int ramAvailable, out int ramUsed)
        {

            // All figures are in words. Flash available is VALID_PLC_RANGE less 12 words per
            // parameter slot, the 24 bytes each slot record takes.
            flashAvailable = (VALID_PLC_RANGE - (paramcount * 12));

            // endAddress is the word index of the constant-count word. Used flash is the words up
            // to and including it, plus the count. Example: endAddress 55 and count 4 give 56 + 4
            // = 60.
            int endAddress = compiledProgram[0] * 256 + compiledProgram[1];

            flashUsed = (endAddress + 1) + (compiledProgram[endAddress * 2] * 256 + compiledProgram[endAddress * 2 + 1]);

            // RAM figures count words from the RAM start point; used RAM is how far
            // ramVariableMemoryIndex has advanced.
            ramAvailable = (driveDef.plcDescriptions[0].ramMemoryTotalSizeInWords - driveDef.plcDescriptions[0].ramMemoryStartPointInWords);

            ramUsed = ramVariableMemoryIndex - driveDef.plcDescriptions[0].ramMemoryStartPointInWords;
        }

        /// <summary>
        /// Checks flash first, then RAM, then plcError, and returns false at the first failure.
        /// Usage equal to the limit already counts as overflow.
        /// </summary>
        public Boolean MemoryUsageValid()
        {
            // memory valid check
            int flashAvailable = (VALID_PLC_RANGE - (paramcount * 12));

            int endAddress = compiledProgram[0] * 256 + compiledProgram[1];

            int flashUsed = (endAddress + 1) + (compiledProgram[endAddress * 2] * 256 + compiledProgram[endAddress * 2 + 1]);

            if (flashUsed >= flashAvailable)
            {
                FlashOverflow = true;

                return false;
            }
            else
            {
                int ramAvailable = (driveDef.plcDescriptions[0].ramMemoryTotalSizeInWords - driveDef.plcDescriptions[0].ramMemoryStartPointInWords);

                int ramUsed = ramVariableMemoryIndex - driveDef.plcDescriptions[0].ramMemoryStartPointInWords;

                if (ramUsed >= ramAvailable)
                {
                    RAMOverflow = true;

                    return false;
                }
                else if (plcError)
                {
                    // plcError is cleared as it is reported, so a second call returns true unless
                    // an overflow is found.
                    plcError = false;
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Reads the big-endian word at bytes 1980 and 1981. When it equals 1, both compiler
        /// minimum versions are raised to at least 110 and true is returned. They are reset only by
        /// the next CompileProgram.
        /// </summary>
        public bool Memory990InValid()
        {
            int channelCh3ref = (compiledProgram[1980]) * 256 + (compiledProgram[1981]);

            if (channelCh3ref == 1)
            {
                if (CompilerMinVersion < 110)
                    CompilerMinVersion = 110;

                if (CompilerMinVersionHVAC < 110)
                    CompilerMinVersionHVAC = 110;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the first 1023 big-endian words, bytes 0 to 2045, with 16-bit wraparound and stores
        /// the complement in bytes 2046 and 2047, so all 1024 words sum to 0xFFFF. Any later change
        /// to the first 2046 bytes needs a new call, as lockProgram, userIDProgram and
        /// versionProgram make.
        /// </summary>
        private void programCheckSum()
        {
            // calculate and program update check sum
            UInt16 theCheckSum = 0;

            for (int i = 0; i < (1024 - 1); i++)
            {
                UInt16 theInt = 0;

                byte[] bytes = { compiledProgram[i * 2], compiledProgram[i * 2 + 1] };

                theInt = 0;
                theInt += (UInt16)((bytes[0]) * 256);
                theInt += (UInt16)(bytes[1]);

                theCheckSum += theInt;
            }

            // Complement example: if the words sum to 0x1234, 0xEDCB is stored, and 0x1234 +
            // 0xEDCB = 0xFFFF.
            theCheckSum = (UInt16)~theCheckSum;

            compiledProgram[2046] = (byte)((UInt16)theCheckSum / 256);
            compiledProgram[2047] = (byte)((UInt16)theCheckSum % 256);
        }

        /// <summary>
        /// Sets the word at 0x7F8 to 1 or 0 and refreshes the checksum. CompileProgram zeroes the
        /// image, so a recompiled program stays unlocked until this is called again.
        /// </summary>
        public void lockProgram(bool lockProgram)
        {
            int lockByte = 0x7F8;

            if(lockProgram)
            {
                compiledProgram[lockByte++] = 0x00;
                compiledProgram[lockByte++] = 0x01;
            }
            else
            {
                compiledProgram[lockByte++] = 0x00;
                compiledProgram[lockByte++] = 0x00;
            }
            
            programCheckSum();
        }

        /// <summary>
        /// Stores the id both in PLCID, so compilePhase5 keeps it on later compiles, and in bytes
        /// 0x7FC and 0x7FD, high byte first. Only the low 16 bits fit.
        /// </summary>
        public void userIDProgram(int userID)
        {
            PLCID = userID;

            compiledProgram[0x7FC] = (byte)(userID >> 8);
            compiledProgram[0x7FD] = (byte)(userID & 0x00FF);
            
            // calculate and program update check sum
            programCheckSum();
        }

        /// <summary>
        /// Stores the version both in PLCVersion, so compilePhase5 keeps it on later compiles, and
        /// in bytes 0x7FA and 0x7FB, high byte first. Only the low 16 bits fit.
        /// </summary>
        public void versionProgram(int Version)
        {
            PLCVersion = Version;

            compiledProgram[0x7FA] = (byte)(Version >> 8);
            compiledProgram[0x7FB] = (byte)(Version & 0x00FF);

            // calculate and program update check sum
            programCheckSum();
        }

        /// <summary>
        /// Written to the image only by compilePhase5 and versionProgram. Setting it directly
        /// changes no bytes until one of those runs.
        /// </summary>
        public int PLCVersion
        {
            get
            {
                return plcVersion;
            }
            set
            {
                plcVersion = value;
            }
        }

        /// <summary>
        /// Written to the image only by compilePhase5 and userIDProgram. Setting it directly
        /// changes no bytes until one of those runs.
        /// </summary>
        public int PLCID
        {
            get
            {
                return plcId;
            }
            set
            {
                plcId = value;
            }
        }

        /// <summary>
        /// Linear search by value: the first entry with that value gives its RAM address. On a
        /// miss, address is 0 and false is returned.
        /// </summary>
        bool CheckConstantList(ushort value, out int address)
        {
            address = 0;

            foreach (System.Collections.Generic.KeyValuePair<UInt16, UInt16> entry in constantList)
            {
                if (entry.Value == value)
                {
                    address = entry.Key;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Code points up to 0xFF come back unchanged with language 0. Above that, the first even
        /// index whose entry matches gives the replacement from the next entry. A code point with
        /// no entry comes back unchanged, so it stays above 255 and callers switch to two bytes per
        /// character.
        /// </summary>
        uint ConvertUnicodeToASCcode(uint unicode, out int language)
        {
            uint returnValue = unicode;
            language = 0;

            if (unicode > 0xFF)
            {
                for (int i = 0; i < CharacterConverter.Length; i += 2)
                {
                    if (CharacterConverter[i] == unicode)
                    {
                        returnValue = (uint)CharacterConverter[i + 1];

                        // Language comes from where the pair sits: index below 132 gives 6, 132 to
                        // 143 gives 10, 144 to 175 gives 8, and 176 or more leaves 0. Example: a
                        // match at index 140 returns language 10.
                        if (i < 132)                     // Arabic
                            language = 6;
                        else if (i < 144)               // Russian
                            language = 10;
                        else if (i >= 176)              // Latin west europe
                        {
                            // default
                        }
                        else
                        {
                            language = 8;                   // Latin east europe
                        }
                        break;
                    }
                }
            }

            return returnValue;
        }
    
    }
}
