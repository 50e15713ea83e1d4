/*
 * Base class for one value shown in a drive monitor. It declares the properties each kind of
 * variable must supply and holds the shared ones: the drive code, a set of plain settable numbers
 * and a change event. Subclasses call NotifyMonitorVariableChanged when their value changes, which
 * runs every handler subscribed through MonitorVariableChanged.
 */
using System.Collections.Generic;

namespace DriveSupport
{
    public abstract class MonitorVariable
    {
        private MonitorValueUpdatedHandler ah;

        /// <summary>
        /// Only the drive code is stored by the base class.
        /// </summary>
        protected MonitorVariable(monitorValueType definition, int driveCode)
        {
            this.driveCode = driveCode;
        }

        public abstract string VariableDescription
        {
            get;
        }

        public abstract string VariableTooltip
        {
            get;
        }

        public abstract int VariableIndex
        {
            get;
        }

        public abstract int ProtocolType
        {
            get;
        }

        public abstract bool IsUserConfigurable
        {
            get;
        }

        public abstract bool IsVisible
        {
            get;
            set;
        }

        public abstract bool IsEnabled
        {
            get;
            set;
        }

        public abstract int InternalValue
        {
            get;
            set;
        }

        public abstract string DisplayValue
        {
            get;
        }

        public abstract int GroupNum
        {
            get;
        }

        public abstract int ParamNum
        {
            get;
        }

        public abstract bool IsDriveStatus
        {
            get;
        }

        public abstract int InternalMax
        {
            get;
            set;
        }

        public abstract int InternalMin
        {
            get;
            set;
        }

        public abstract int DefaultColumnWidth
        {
            get;
        }

        public abstract int DecimalPlace
        {
            get;
            set;
        }

        public abstract string Unit
        {
            get;
        }

        public abstract int Boundary
        {
            get;
            set;
        }

        protected int driveCode;
        public int DriveCode
        {
            get
            {
                return this.driveCode;
            }
        }

        public int BoundaryAndDecimal
        {
            get;
            set;
        }

        public int Symbol
        {
            get;
            set;
        }
        
        /// <summary>
        /// ListMonitorVariable uses this as the key when an option's text comes from a lookup
        /// table.
        /// </summary>
        public int TripCode
        {
            get;
            set;
        }
        
        public int DrivePowerUnit
        {
            get;
            set;
        }

        public int DrivePolarPairs
        {
            get;
            set;
        }

        public int SpeedScaledValue
        {
            get;
            set;
        }

        public abstract bool IsSpeedRelated
        {
            get;
        }

        public abstract bool IsPowerUnitChangable
        {
            get;
        }

        public abstract bool IsSigned { get; }

        public event MonitorValueUpdatedHandler MonitorVariableChanged
        {
            // Adds a handler without a lock. It builds the combined delegate from the value just
            // read and swaps it in only if the field still holds that value. Otherwise it retries
            // with the fresh value, so concurrent subscriptions are not lost.
            add
            {
                MonitorValueUpdatedHandler a, b = ah;
                do
                {
                    a = b;
                    MonitorValueUpdatedHandler c = (MonitorValueUpdatedHandler)System.Delegate.Combine(a, value);
                    b = System.Threading.Interlocked.CompareExchange(ref ah, c, a);
                } while (b != a);
            }
            remove
            {
                // Uses the same retry loop as add, removing the handler instead.
                MonitorValueUpdatedHandler a, b = ah;
                do
                {
                    a = b;
                    MonitorValueUpdatedHandler c = (MonitorValueUpdatedHandler)System.Delegate.Remove(a, value);
                    b = System.Threading.Interlocked.CompareExchange(ref ah, c, a);
                } while (b != a);
            }
        }

        /// <summary>
        /// Raises the event with this object as sender and null arguments; with no subscribers,
        /// nothing happens.
        /// </summary>
        protected void NotifyMonitorVariableChanged()
        {            
            if (ah != null)
                ah(this, null);
        }
    }
}
