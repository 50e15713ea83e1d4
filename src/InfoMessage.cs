/*
 * Holds nine public integer fields and an empty constructor; nothing shown here reads, fills or
 * checks them.
 */
namespace DriveSupport
{
	public class InfoMessage
	{
        public int DriveSizeAndInfo;
        public int DriveIDAndInfo;
        public int IOSoftVer;
        public int IOSoftChecksum;
        public int PowerSoftVer;
        public int PowerSoftChecksum;
        public int PowerUnit;
        public int PowerRating;
		public int DrivePlcId;

        public InfoMessage()
        {
        }
	}
}
