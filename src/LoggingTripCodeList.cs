/*
 * Builds the list of trip codes that can trigger scope logging for one drive, keeping each code's
 * name, tooltip and index from the drive's scope definition. A definition without a trip list
 * yields an empty list and SupportNewProtocol false. UpdateItemDefinitionDescription later
 * overwrites names and tooltips from a second definition, matched by index.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime;
using System.Windows.Forms;

namespace DriveSupport
{
    public class LoggingTripCodeDefinition
    {
        public LoggingTripCodeDefinition(string name, string tooltips, int index)
        {
            Name = name;
            Tooltips = tooltips;
            Index = index;
        }

        public string Name { get; set; }
        public string Tooltips { get; set; }
        public int Index { get; set; }
    }

    public class LoggingTripCodeList // classes to manage getting the list out
    {
        private scopeDefinition scopeSet;
        private Drive scopeDrive;

        private List<LoggingTripCodeDefinition> tripCodeDefinitions = new List<LoggingTripCodeDefinition>();

        public LoggingTripCodeList(Drive scopeDrive)
        {
            this.scopeDrive = scopeDrive;
            this.scopeSet = scopeDrive.ScopeDefinition;

            if (scopeSet.triggerTripList != null)
            {
                foreach (scopeTriggerTripCode tripEntry in scopeSet.triggerTripList)
                {
                    tripCodeDefinitions.Add(new LoggingTripCodeDefinition(tripEntry.name, tripEntry.tooltip, tripEntry.index));
                }
            }
        }


        // update logging description - merge scopecontents.xml with scopedefiniton.xml
        public void UpdateItemDefinitionDescription(scopeDefinition scopeDef)
        {
            // Entries match on index only, and only the first match is updated. Entries with no
            // match are neither added nor removed.
            if (scopeDef.triggerTripList != null)
            {
                foreach (scopeTriggerTripCode tripEntry in scopeDef.triggerTripList)
                {
                       foreach (LoggingTripCodeDefinition itemDef in tripCodeDefinitions)
	                        {
		                        if (itemDef.Index == tripEntry.index)
		                        {
			                        itemDef.Name = tripEntry.name;
                                    itemDef.Tooltips = tripEntry.tooltip;
			                        break;
		                        }
	                        }
                }
            }
        }

        public System.Collections.Generic.IEnumerator<LoggingTripCodeDefinition> GetEnumerator()
        {
            return tripCodeDefinitions.GetEnumerator();
        }

        public int Count
        {
            get { return tripCodeDefinitions.Count; }
        }

        public LoggingTripCodeDefinition this[int index]
        {
            get { return tripCodeDefinitions[index]; }
        }

        public bool SupportNewProtocol
        {
            get
            {
                // True exactly when the definition used at construction carried a trip list, even
                // if that list is empty.
                return scopeSet.triggerTripList != null;
            }
        }

        public bool IsKw()
        {
            // With no drive, power units default to kW, the same rule LoggableItemList uses.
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
    }
}
