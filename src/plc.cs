using System;
using System.Xml.Serialization;

[Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drives-vendor.example/DriveDefinition.xsd")]
public enum plcEntryType {
    Input = 0,
    Output = 1,
    Function = 2,
    Composite = 3,
    LinkTo = 4,
    LinkFrom = 5,
    InternalOutput = 6,
    InternalInput = 7,
    Dummy = 8,
}

[Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drives-vendor.example/DriveDefinition.xsd")]
public enum plcPinType {
    Logical = 0,
    Data = 1,
}
