using System.IO;
using System.Linq;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    public class DriveParametersTests
    {
        public static DriveDefinition LoadDefinition(string file)
        {
            string xml = File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", file));
            return (DriveDefinition)new XmlUtils().LoadXmlFromString(xml, "http://www.elrivia.co.uk/DriveDefinition.xsd",
                "DriveSupport.DriveDefinition.xsd", typeof(DriveDefinition));
        }

        [Fact]
        public void DriveFromDefinitionListsItsParametersWithValuesAndOptions()
        {
            Notification.FormatString = (key, args) => key == "DriveMonitorDigitalParamIndex" ? "13" : key;
            DriveDefinition definition = LoadDefinition("SmallDrive.xml");
            Drive drive = new DriveSupport().CreateDriveInstance(definition, 0x1050, PowerType.kW, DriveDataSource.NonNetwork, -1, 0);

            Parameter[] parameters = drive.GetGroupParameters(1);
            Assert.Equal(3, parameters.Length);

            RangeParameter speed = (RangeParameter)drive.GetSingleParameter(1, 1);
            Assert.Equal("Max Speed", speed.ShortDescription);
            Assert.Equal("50.0 Hz", speed.DisplayValue);
            Assert.Equal(500, speed.GetMax(0));

            ListParameter control = (ListParameter)drive.GetSingleParameter(1, 2);
            Assert.Equal("0: Terminal", control.DisplayValue);
            Assert.Equal(new[] { "0: Terminal", "1: Keypad", "2: Fast keypad" }, control.GetOptionList().ToArray());
            speed.InternalValue = 300;
            Assert.Equal(new[] { "0: Terminal", "1: Keypad" }, control.GetOptionList().ToArray());

            CompositeParameter ramp = (CompositeParameter)drive.GetSingleParameter(1, 3);
            Assert.Equal(2, ramp.SubParams.Length);
            Assert.Equal(0x15, ramp.InternalValue);
            Assert.Equal("Enable", ramp.SubParams[1].ShortDescription);
            ramp.InternalValue = 0x07;
            Assert.Equal(7, ramp.SubParams[0].InternalValue);
            Assert.Equal("0: Off", ramp.SubParams[1].DisplayValue);
        }
    }
}
