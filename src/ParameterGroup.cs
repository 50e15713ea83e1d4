/*
 * Builds and holds the parameter objects for one group from a groupType template. It creates a
 * list, range or composite parameter for each template item and re-raises their data-change and
 * visibility-change events as group events. For one combination of drive type, drive code and
 * group number, it uses a 15-slot array and skips items whose bulk-transfer index is 17 or more.
 * The group also exposes the template's name, number, column flags and visibility condition.
 */
using System;
using System.Xml.Serialization;

namespace DriveSupport
{
    public class ParameterGroup
    {
        public event GroupUpdatedHandler groupDataChanged;
        public event VisibilityParamChangeHandler visibilityParamChanged;

        Parameter[] driveParams;
        protected groupType groupTemplate;
        protected Drive owningDrive;

        public Drive OwningDrive
        {
            get
            {
                return owningDrive;
            }
        }

        public ParameterGroup(groupType template, int driveCode, Drive owningDrive, int driveSubCode)
        {
            // The array starts with one slot per template item. When items are skipped below, the
            // slots after the last created parameter stay null.
            driveParams=new Parameter[template.Items.Length];
            this.groupTemplate=template;

            //set up for 15 params for the 110MA
            //we don't support 111MA and 113MA so only have 1 version
            if (((owningDrive.DriveTypeCode & 0xFF00) == 0x1200) && (this.groupTemplate.groupNumber == 1) && 
                ((owningDrive.DriveCode & 0xF000) >= 0x4000))
            {
                driveParams = new Parameter[15];
            }

            this.owningDrive = owningDrive;
            int n=0;            
            foreach(parameterType pi in template.Items)
            {
                //do not show PLC parameters for 110MA

                if (!(((owningDrive.DriveTypeCode & 0xFF00) == 0x1200) && 
                          (this.groupTemplate.groupNumber == 1) && (pi.bulkTransferIndex >= 17) &&
                    (owningDrive.DriveCode & 0xF000) >= 0x4000))
                {
                    // The item's runtime type chooses the parameter class, and each one receives
                    // this group as its owner. An unrecognised type throws a ParameterException
                    // with no code.
                    if (pi is listType)
                    {
                        driveParams[n] = new ListParameter(pi as listType, driveCode, this,driveSubCode);
                    }
                    else if (pi is rangeType)
                    {
                        driveParams[n] = new RangeParameter(pi as rangeType, driveCode, this,driveSubCode);
                    }
                    else if (pi is compositeParameterType)
                    {
                        driveParams[n] = new CompositeParameter(pi as compositeParameterType, driveCode, this,driveSubCode);
                    }
                    else
                    {
                        throw new ParameterException("Unknown parameter type");
                    }

                    //When we have had a parameterChanged in a drive Param
                    //we need to check whether that has affected other params in the group
                    //for example, PID CTRL Velocity affects whether PID SIGN is hidden

                    driveParams[n].ParameterDataChanged += new ParameterUpdatedHandler(ParameterGroup_ParameterDataChanged);
                    // Each parameter's events are wired to the group handlers, which re-raise them
                    // to the group's subscribers.
                    driveParams[n].VisibilityParameterChanged += new VisibilityChangeHandler(ParameterGroup_VisibilityParameterChanged);
                    // n counts only the parameters created, so skipped items leave no gaps in the
                    // array.
                    n++;
                }
            }
        }

        /// <summary>
        /// Re-raises a parameter's data change with that parameter as the sender; with no
        /// subscribers it does nothing.
        /// </summary>
        void ParameterGroup_ParameterDataChanged(object sender, EventArgs e)
        {
            //here we want to update the parameters in the ParameterGroupControl for this group
            if (groupDataChanged != null)
            {
                groupDataChanged(sender, e);
            }
        }

        /// <summary>
        /// Forwards a visibility change in the same way, keeping the original sender.
        /// </summary>
        void ParameterGroup_VisibilityParameterChanged(object sender, EventArgs e)        
        {
            if (visibilityParamChanged != null)
            {
                visibilityParamChanged (sender, e);
            }
        }

        public string GroupName
        {
            get
            {
                return groupTemplate.groupName;
            }
        }

        public int GroupNumber
        {
            get
            {
                return groupTemplate.groupNumber;
            }
        }

        /// <summary>
        /// Returns the internal array itself, so callers see null slots and any changes made to it.
        /// </summary>
        public Parameter[] Params
        {
            get
            {
                return driveParams;
            }
        }

        public bool ShowRangeColumn
        {
            get
            {
                return groupTemplate.showRangeColumn;
            }
        }

        public bool ShowVisibleColumn
        {
            get
            {
                return groupTemplate.showVisibleColumn;
            }
        }

        public bool ShowDefaultColumn
        {
            get
            {
                return groupTemplate.showDefaultColumn;
            }
        }

        public bool ShowUpdateColumn
        {
            get
            {
                return groupTemplate.showUpdateColumn;
            }
        }
        
        public bool ShowGroupNumberInParameter()
        {
            return groupTemplate.showGroupNumInParamName;
        }

        /// <summary>
        /// Returns the template's condition string unevaluated.
        /// </summary>
        public string VisibleToUserCondition()
        {
            return groupTemplate.visibleToUser;
        }
    }
}
