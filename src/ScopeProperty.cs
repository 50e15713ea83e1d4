/*
 * Keeps per-channel sample buffers for a drive scope, built from a scopeDefinition. The
 * constructor copies the definition's channel and trip-code arrays and creates one empty buffer
 * per channel; GetTriggerData then hands out those buffers by index.
 */
using System.Collections.Generic;


namespace DriveSupport
{
    public class ScopeProperty
    {
        public List<List<double>> DriveScopeBuffers { get { return driveScopeBuffers; } }
        private List<List<double>> driveScopeBuffers;

        public int NumbersScopeChannel { get { return 4; } }
        public int NumbersTriggerDatas { get { return 500; } }
        public int NumbersGridIntervals { get { return 10; } }
        public int MaxDisplayWidth { get { return 600; } }

        private scopeChannelEntry[] scopeChannelEntrys;
        private scopeTriggerTripCode[] scopeTripCodeEntrys;

        public ScopeProperty(scopeDefinition scopeDef)
        {
            scopeChannelEntrys = scopeDef.channelIndicies;
            scopeTripCodeEntrys = scopeDef.triggerTripList;
            driveScopeBuffers = new List<List<double>>();
            for (int i = 0; i < NumbersScopeChannel; i++)
            {
                driveScopeBuffers.Add(new List<double>());
            }
        }

        /// <summary>
        /// Returns the live list, not a copy; channel must be 0 to 3 or the list indexer throws.
        /// </summary>
        public List<double> GetTriggerData(int channel)
        {
            return driveScopeBuffers[channel];
        }
    }
}
