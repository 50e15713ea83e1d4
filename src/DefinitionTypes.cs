// Classes of the drive definition file that the library reads: its lists, display formats,
// monitor, scope and service-parameter sections.

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class listType : parameterType {
    [System.Xml.Serialization.XmlElementAttribute("option")]
    public listOptionType[] option { get; set; }

    public string defaultValue { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool @readonly { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool editableInConnectMode { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool noCtrlModeChangeInConnectMode { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool affectsGroupVisibility { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("false")]
    public string locked { get; set; } = "false";

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("")]
    public string lockmessage { get; set; } = "";
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class listOptionType {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int optionValue { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string optionText { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string condition { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class displayFormatSpecification {
    [System.Xml.Serialization.XmlElementAttribute("specifier")]
    public string[] specifier { get; set; }

    public string formatString { get; set; }

    public displayFormatLookup lookup { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class displayFormatLookup {
    [System.Xml.Serialization.XmlElementAttribute("lookupEntry")]
    public displayFormatLookupEntry[] lookupEntry { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class displayFormatLookupEntry {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int key { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string text { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class serviceParamDefinition {
    [System.Xml.Serialization.XmlElementAttribute("paramIndicies")]
    public serviceParamEntry[] paramIndicies { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class serviceParamEntry {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string description { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string units { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string resolution { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int index { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool useMotorPoles { get; set; }

    public displayFormatSpecification displayFormat { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class upgradeRules {
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class monitorDefinition {
    [System.Xml.Serialization.XmlElementAttribute("listMonitor", typeof(listMonitorType))]
    [System.Xml.Serialization.XmlElementAttribute("rangeMonitor", typeof(rangeMonitorType))]
    public monitorValueType[] Items { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string language { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool supportBiPolarSpeed { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool showVariableinPanel { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int userVariableCount { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(listMonitorType))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(rangeMonitorType))]
public abstract class monitorValueType {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string description { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string toolTips { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int monitorVariableIndex { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int protocolType { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isUserConfigure { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int groupNumber { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int paramNumber { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxLettersLength { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxValue { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int minValue { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool isVisible { get; set; } = true;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool isEnable { get; set; } = true;
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class listMonitorType : monitorValueType {
    [System.Xml.Serialization.XmlElementAttribute("option")]
    public listOptionMonitorType[] option { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isDriveStatus { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class listOptionMonitorType {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int optionValue { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string optionText { get; set; }

    public displayFormatSpecification displayFormat { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class rangeMonitorType : monitorValueType {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int @decimal { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int boundary { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string unit { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isSpeedRelated { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isPowerUnitChanged { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isSigned { get; set; }

    public displayFormatSpecification displayFormat { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class scopeDefinition {
    [System.Xml.Serialization.XmlElementAttribute("channelIndicies")]
    public scopeChannelEntry[] channelIndicies { get; set; }

    [System.Xml.Serialization.XmlElementAttribute("triggerTripList")]
    public scopeTriggerTripCode[] triggerTripList { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string language { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class scopeChannelEntry {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string description { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string units { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string minimum { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string maximum { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string resolution { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("")]
    public string @default { get; set; } = "";

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("")]
    public string scaling { get; set; } = "";

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string toolTips { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int index { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int indexLowRes { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int bitsShiftRight { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool useMotorPoles { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool speedInRpm { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool displayPercent { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isCurrentRelated { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isPowerUnitChanged { get; set; }
}

[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public class scopeTriggerTripCode {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string tooltip { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int index { get; set; }
}
