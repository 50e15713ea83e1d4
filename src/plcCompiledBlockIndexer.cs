using System;
using System.Collections.Generic;

namespace DriveSupport
{
    /// <summary>
    /// Links a compiled function block to its memory offsets and output pin addresses. An offset of
    /// -1 means not assigned.
    /// </summary>
    class plcCompiledBlockIndexer
    {
        public int blockStartIndex;
        public int constantMemoryIndex;
        public int pinMemoryIndex;
        public PlcContainerFunctionBlock functionBlock;
        private List<KeyValuePair<string, int>> outputPinAddress;

        //Memory vectors offsets for the block; if one is not specified it will be set to -1

        /// <summary>
        /// This indexer class links a PlcContainerFunctionBlock with the indexes for the vectors it 
        /// uses for running
        /// </summary>
        public plcCompiledBlockIndexer()
        {
            blockStartIndex = -1;
            constantMemoryIndex = -1;
            pinMemoryIndex = -1;
            outputPinAddress = new List<KeyValuePair<string,int>>();
        }

        /// <summary>
        /// Linear search that returns the first entry added for that pin name, or -1 if the name is
        /// absent. Names are compared case-sensitively.
        /// </summary>
        public int getPinOutputAddress(string pinName)
        {
            foreach (KeyValuePair<string, int> k in outputPinAddress)
            {
                if (k.Key.Equals(pinName))
                    return k.Value;
            }
            return -1;
        }

        /// <summary>
        /// Duplicate pin names are not rejected, and later duplicates are never returned by
        /// getPinOutputAddress.
        /// </summary>
        public void addOutputAddress(KeyValuePair<string,int> value)
        {
            outputPinAddress.Add(value);
        }
    }
}
