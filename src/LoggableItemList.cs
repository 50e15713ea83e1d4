/*
 * Builds the list of loggable scope channels for one drive. Each channel's text fields are turned
 * into numbers by a parser that is given this list as its evaluator. DriveCode, DrivePower and
 * IsKw read from the drive, while the speed and current settings start at -1 until callers set
 * them. Setting SpeedScaling or MaxCurrent later rewrites the limits of the affected items in
 * place, and UpdateItemDefinitionDescription renames items from another scope definition.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime;
using System.Windows.Forms;

namespace DriveSupport
{
    public class LoggableItemList : IScopeEvaluator // classes to manage getting the list out
    {
        private scopeDefinition scopeSet;
        private Drive scopeDrive;
        private List<LoggableItemDefinition> itemDefinitions = new List<LoggableItemDefinition>();

        private int internalMaxSpeed = -1;
        private int polePairs = -1;
        private int speedScaling = -1;
        private int maxCurrent = -1;

        /// <summary>
        /// Current-related channels get twice their parsed maximum, both at construction and
        /// whenever MaxCurrent is set.
        /// </summary>
        private const int currentScaling = 2;

        public LoggableItemList(Drive scopeDrive)
        {
            this.scopeDrive = scopeDrive;
            this.scopeSet = scopeDrive.ScopeDefinition;
            // scopeDrive is assigned before this loop because ProcessRangeAntlr hands this object
            // to the parser while fields are parsed. Empty default text becomes 0, and empty
            // scaling text becomes 100000, a factor of 1.0.
            foreach (scopeChannelEntry channel in scopeSet.channelIndicies)
            {
                itemDefinitions.Add(new LoggableItemDefinition(
                             channel.description,
                             channel.isPowerUnitChanged ? (IsKw() ? "kW" : "HP") : channel.units,
                             ProcessRangeAntlr(channel.minimum),
                            channel.isCurrentRelated ? ProcessRangeAntlr(channel.maximum) * currentScaling : ProcessRangeAntlr(channel.maximum),
                             channel.index,
                             channel.indexLowRes,
                             ProcessRangeAntlr(channel.resolution),
                             channel.@default == "" ? 0 : ProcessRangeAntlr(channel.@default),
                             channel.useMotorPoles,
                             channel.speedInRpm,
                             channel.displayPercent,
                             channel.isCurrentRelated,
                             channel.bitsShiftRight,
                             channel.toolTips,
                             channel.scaling == "" ? 100000 : ProcessRangeAntlr(channel.scaling)
                             ) );
            }
        }

        // update logging description
        public void UpdateItemDefinitionDescription(scopeDefinition scopeDef)
        {
            // Each channel renames only the first item with the same address and the same
            // motor-pole, rpm and percent flags. Channels with no match are ignored, and no other
            // field changes.
            foreach (scopeChannelEntry channel in scopeDef.channelIndicies)
            {
                foreach (LoggableItemDefinition itemDef in itemDefinitions)
                {
                    if (itemDef.Address == channel.index&&
                        itemDef.UseMotorPoles == channel.useMotorPoles && 
                        itemDef.SpeedInRPM == channel.speedInRpm && 
                        itemDef.DisplayPercent == channel.displayPercent)
                    {
                        itemDef.Name = channel.description;
                        break;
                    }
                }
            }
        }

        public System.Collections.Generic.IEnumerator<LoggableItemDefinition> GetEnumerator()
        {
            return itemDefinitions.GetEnumerator();
        }

        public int Count
        {
            get { return itemDefinitions.Count; }
        }

        public LoggableItemDefinition this[int index]
        {
            get { return itemDefinitions[index]; }
        }

        /// <summary>
        /// Runs the text through the scope channel lexer and parser, giving this object to the
        /// parser as its evaluator. Any exception during parsing yields 0, so a bad expression
        /// cannot be told apart from a real zero.
        /// </summary>
        public int ProcessRangeAntlr(string text)
        {
            Antlr.Runtime.ANTLRStringStream reader = new ANTLRStringStream(text);
            ScopeChannelItemAntlrLexer lexer = new ScopeChannelItemAntlrLexer(reader);
            CommonTokenStream tokenStream = new CommonTokenStream(lexer);
            ScopeChannelItemAntlrParser parser = new ScopeChannelItemAntlrParser(tokenStream);

            parser.SetEvaluator(this);

            try
            {
                int returnvalue = parser.processed_value();
                return returnvalue;
            }
            catch { }
            return 0;
        }

        public bool IsKw()
        {
            // With no drive, power units default to kW.
            if (scopeDrive == null) return true;
            return scopeDrive.DrivePowerUnits == PowerType.kW;
        }

        public int DriveCode
        {
            get { return scopeDrive.DriveCode; }
        }

        public int DrivePower
        {
            get { return scopeDrive.PowerRating; }
        }

        public int InternalMaxSpeed
        {
            get { return internalMaxSpeed; }
            set { internalMaxSpeed = value; }
        }

        public int PolePairs
        {
            get { return polePairs; }
            // Unlike SpeedScaling, changing pole pairs does not recompute any limits, so set
            // PolePairs and InternalMaxSpeed before SpeedScaling.
            set
            {
                if (polePairs != value)
                {
                    polePairs = value;
                }
            }
        }

        public int SpeedScaling
        {
            get { return speedScaling; }
            set
            {
                if (speedScaling != value)
                {
                    speedScaling = value;
                    UpdateSpeedItems();
                }
            }
        }

        public int MaxCurrent
        {
            get { return maxCurrent; }
            set
            {
                // Only MaxValue changes; MinValue keeps its constructed value. Example: maxCurrent
                // 100 with resolution 1 gives 100 * 2 / 10 = 20.0.
                if (maxCurrent != value)
                {
                    maxCurrent = value;
                    foreach (LoggableItemDefinition itemDef in itemDefinitions)
                    {
                        if (itemDef.IsCurrentRelated)
                        {
                            itemDef.MaxValue = maxCurrent * currentScaling / Math.Pow(10d, itemDef.Resolution);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only motor-pole items change. SpeedScaling is a left-shift count, so each step doubles
        /// the maximum speed. For rpm items with pole pairs, InternalMaxSpeed 1000, SpeedScaling 2
        /// and 2 pole pairs give (1000 &lt;&lt; 2) / 2 = 2000, with a minimum of -2000. Without a
        /// positive pole pair count, the range falls back to -3000 to 3000. Non-rpm items divide by
        /// 60 instead, so (1000 &lt;&lt; 2) / 60 is about 66.7.
        /// </summary>
        private void UpdateSpeedItems()
        {
            foreach (LoggableItemDefinition itemDef in itemDefinitions)
            {
                if (itemDef.UseMotorPoles)
                {
                    if (itemDef.SpeedInRPM)
                    {
                        if (PolePairs > 0)
                        {
                            itemDef.MaxValue = (this.InternalMaxSpeed << SpeedScaling) / (double)PolePairs;
                            itemDef.MinValue = 0 - itemDef.MaxValue;                        	
                        }
                        else
                        {
	                        itemDef.MaxValue = 3000;
	                        itemDef.MinValue = -3000; 
                        }
                    }
                    else
                    {
                        itemDef.MaxValue = (this.InternalMaxSpeed << SpeedScaling) / 60d;
                            itemDef.MinValue = 0 - itemDef.MaxValue;
                    }
                }
            }
        }
    }
}
