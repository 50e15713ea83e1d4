using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcReserved {
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcSignFlag {
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcPrivateAddress {
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcConstant {
    
    private string sourceLabelField;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string sourceLabel {
        get {
            return this.sourceLabelField;
        }
        set {
            this.sourceLabelField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcPinValue {
    
    private string pinLabelField;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string pinLabel {
        get {
            return this.pinLabelField;
        }
        set {
            this.pinLabelField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcValue {
    
    private object itemField;
    
    private int bitsField;
    
    public plcValue() {
        this.bitsField = 16;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("filter", typeof(filterValue))]
    [System.Xml.Serialization.XmlElementAttribute("interpolation", typeof(interpolationValue))]
    [System.Xml.Serialization.XmlElementAttribute("readModbus", typeof(readModbusValue))]
    [System.Xml.Serialization.XmlElementAttribute("privateAddress", typeof(plcPrivateAddress))]
    [System.Xml.Serialization.XmlElementAttribute("reserved", typeof(plcReserved))]
    [System.Xml.Serialization.XmlElementAttribute("signFlag", typeof(plcSignFlag))]
    [System.Xml.Serialization.XmlElementAttribute("writeModbus", typeof(writeModbusValue))]
    [System.Xml.Serialization.XmlElementAttribute("lookupTable", typeof(plcLookUpTableValue))]
    [System.Xml.Serialization.XmlElementAttribute("pinValue", typeof(plcPinValue))]
    [System.Xml.Serialization.XmlElementAttribute("constant", typeof(plcConstant))]
    public object Item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(16)]
    public int bits {
        get {
            return this.bitsField;
        }
        set {
            this.bitsField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThrough()]
[DesignerCategoryAttribute("code")]
public class plcCompilationBlock {
    
    private plcValue[] plcCompilationValueField;
    
    private int blockIdField;
    
    [System.Xml.Serialization.XmlElementAttribute("plcCompilationValue")]
    public plcValue[] plcCompilationValue {
        get {
            return this.plcCompilationValueField;
        }
        set {
            this.plcCompilationValueField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int blockId {
        get {
            return this.blockIdField;
        }
        set {
            this.blockIdField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcWriteModbus {
    
    private string idField;
    
    private string descriptionField;
    
    private int maxPollsField;
    
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxPolls {
        get {
            return this.maxPollsField;
        }
        set {
            this.maxPollsField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcReadModbus {
    
    private string idField;
    
    private string descriptionField;
    
    private int maxPollsField;
    
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxPolls {
        get {
            return this.maxPollsField;
        }
        set {
            this.maxPollsField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcInterpolation {
    
    private string idField;
    
    private string descriptionField;
    
    private int maxLengthField;
    
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxLength {
        get {
            return this.maxLengthField;
        }
        set {
            this.maxLengthField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcLookUp {
    
    private string idField;
    
    private string descriptionField;
    
    private int maxLengthField;
    
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxLength {
        get {
            return this.maxLengthField;
        }
        set {
            this.maxLengthField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(plcDoubleProperty))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(plcStringProperty))]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcProperty {
    
    private string idField;
    
    private string descriptionField;
    
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcStringProperty : plcProperty {
    
    private int maxLengthField;
    
    private string defaultTextField;
    
    public plcStringProperty() {
        this.maxLengthField = 100;
        this.defaultTextField = "";
    }
    
    [System.ComponentModel.DefaultValueAttribute(100)]
    public int maxLength {
        get {
            return this.maxLengthField;
        }
        set {
            this.maxLengthField = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute("")]
    public string defaultText {
        get {
            return this.defaultTextField;
        }
        set {
            this.defaultTextField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcDoubleProperty : plcProperty {
    
    private int decimalPlacesField;
    
    private int maxField;
    
    private bool maxFieldSpecified;
    
    private int minField;
    
    private bool minFieldSpecified;
    
    private int defaultField;
    
    public plcDoubleProperty() {
        this.decimalPlacesField = 0;
        this.defaultField = 0;
    }
    
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int decimalPlaces {
        get {
            return this.decimalPlacesField;
        }
        set {
            this.decimalPlacesField = value;
        }
    }
    
    public int max {
        get {
            return this.maxField;
        }
        set {
            this.maxField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool maxSpecified {
        get {
            return this.maxFieldSpecified;
        }
        set {
            this.maxFieldSpecified = value;
        }
    }
    
    public int min {
        get {
            return this.minField;
        }
        set {
            this.minField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool minSpecified {
        get {
            return this.minFieldSpecified;
        }
        set {
            this.minFieldSpecified = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int @default {
        get {
            return this.defaultField;
        }
        set {
            this.defaultField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcIndexedList {
    
    private string idField;
    
    private string descriptionField;
    
    private int[] indexField;
    
    private string[] textField;
    
    private int defaultField;
    
    public plcIndexedList() {
        this.defaultField = 0;
    }
    
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("index")]
    public int[] index {
        get {
            return this.indexField;
        }
        set {
            this.indexField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("text")]
    public string[] text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int @default {
        get {
            return this.defaultField;
        }
        set {
            this.defaultField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcDynamicPinBlock {
    
    private string labelField;
    
    private plcPinType typeField;
    
    private bool statusField;
    
    private int minNumPinsField;
    
    private int maxNumPinsField;
    
    private int defaultNumPinsField;
    
    public string label {
        get {
            return this.labelField;
        }
        set {
            this.labelField = value;
        }
    }
    
    public plcPinType type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    public bool status {
        get {
            return this.statusField;
        }
        set {
            this.statusField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int minNumPins {
        get {
            return this.minNumPinsField;
        }
        set {
            this.minNumPinsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxNumPins {
        get {
            return this.maxNumPinsField;
        }
        set {
            this.maxNumPinsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int defaultNumPins {
        get {
            return this.defaultNumPinsField;
        }
        set {
            this.defaultNumPinsField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcPin {
    
    private string labelField;
    
    private plcPinType typeField;
    
    private bool statusField;
    
    public string label {
        get {
            return this.labelField;
        }
        set {
            this.labelField = value;
        }
    }
    
    public plcPinType type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    public bool status {
        get {
            return this.statusField;
        }
        set {
            this.statusField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcLabel {
    
    private int xField;
    
    private int yField;
    
    private string textField;
    
    private int fontSizeField;
    
    private string propertyField;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int X {
        get {
            return this.xField;
        }
        set {
            this.xField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int Y {
        get {
            return this.yField;
        }
        set {
            this.yField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int FontSize {
        get {
            return this.fontSizeField;
        }
        set {
            this.fontSizeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Property {
        get {
            return this.propertyField;
        }
        set {
            this.propertyField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcCircle {
    
    private int xField;
    
    private int yField;
    
    private int radiusField;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int X {
        get {
            return this.xField;
        }
        set {
            this.xField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int Y {
        get {
            return this.yField;
        }
        set {
            this.yField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int Radius {
        get {
            return this.radiusField;
        }
        set {
            this.radiusField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcLine {
    
    private int x1Field;
    
    private int y1Field;
    
    private int x2Field;
    
    private int y2Field;
    
    private string styleField;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int X1 {
        get {
            return this.x1Field;
        }
        set {
            this.x1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int Y1 {
        get {
            return this.y1Field;
        }
        set {
            this.y1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int X2 {
        get {
            return this.x2Field;
        }
        set {
            this.x2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int Y2 {
        get {
            return this.y2Field;
        }
        set {
            this.y2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Style {
        get {
            return this.styleField;
        }
        set {
            this.styleField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcEntry {
    
    private int idField;
    
    private int minVersionField;
    
    private int minVersionHVACField;
    
    private string nameField;
    
    private string captionField;
    
    private string helpInfoField;
    
    private plcEntryType typeField;
    
    private object[] symbolField;
    
    private object[] flippedSymbolField;
    
    private bool inputEnablePinField;
    
    private object[] itemsField;
    
    private object[] items1Field;
    
    private plcIndexedList[] indexListField;
    
    private object[] items2Field;
    
    private bool useSignField;
    
    private bool defaultIsSignBlockField;
    
    private plcIndexedList[] constantDecimalListField;
    
    private string simulationPropertiesField;
    
    private string simulationClockTickField;
    
    private plcCompilationBlock compilationField;
    
    public plcEntry() {
        this.minVersionField = 0;
        this.minVersionHVACField = 0;
        this.helpInfoField = "";
        this.inputEnablePinField = false;
        this.useSignField = false;
        this.defaultIsSignBlockField = false;
    }
    
    public int id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int minVersion {
        get {
            return this.minVersionField;
        }
        set {
            this.minVersionField = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int minVersionHVAC {
        get {
            return this.minVersionHVACField;
        }
        set {
            this.minVersionHVACField = value;
        }
    }
    
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    public string caption {
        get {
            return this.captionField;
        }
        set {
            this.captionField = value;
        }
    }
    
    public string helpInfo {
        get {
            return this.helpInfoField;
        }
        set {
            this.helpInfoField = value;
        }
    }
    
    public plcEntryType type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Label", typeof(plcLabel), IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("Line", typeof(plcLine), IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("Circle", typeof(plcCircle), IsNullable=false)]
    public object[] Symbol {
        get {
            return this.symbolField;
        }
        set {
            this.symbolField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Circle", typeof(plcCircle), IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("Label", typeof(plcLabel), IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("Line", typeof(plcLine), IsNullable=false)]
    public object[] FlippedSymbol {
        get {
            return this.flippedSymbolField;
        }
        set {
            this.flippedSymbolField = value;
        }
    }
    
    public bool InputEnablePin {
        get {
            return this.inputEnablePinField;
        }
        set {
            this.inputEnablePinField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("inputPin", typeof(plcPin))]
    [System.Xml.Serialization.XmlElementAttribute("inputDynamicPinBlock", typeof(plcDynamicPinBlock))]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("outputDynamicPinBlock", typeof(plcDynamicPinBlock))]
    [System.Xml.Serialization.XmlElementAttribute("outputPin", typeof(plcPin))]
    public object[] Items1 {
        get {
            return this.items1Field;
        }
        set {
            this.items1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("indexList")]
    public plcIndexedList[] indexList {
        get {
            return this.indexListField;
        }
        set {
            this.indexListField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("interpolation", typeof(plcInterpolation))]
    [System.Xml.Serialization.XmlElementAttribute("lookup", typeof(plcLookUp))]
    [System.Xml.Serialization.XmlElementAttribute("property", typeof(plcDoubleProperty))]
    [System.Xml.Serialization.XmlElementAttribute("writeModbus", typeof(plcWriteModbus))]
    [System.Xml.Serialization.XmlElementAttribute("readModbus", typeof(plcReadModbus))]
    [System.Xml.Serialization.XmlElementAttribute("stringProperty", typeof(plcStringProperty))]
    public object[] Items2 {
        get {
            return this.items2Field;
        }
        set {
            this.items2Field = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool useSign {
        get {
            return this.useSignField;
        }
        set {
            this.useSignField = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool defaultIsSignBlock {
        get {
            return this.defaultIsSignBlockField;
        }
        set {
            this.defaultIsSignBlockField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("constantDecimalList")]
    public plcIndexedList[] constantDecimalList {
        get {
            return this.constantDecimalListField;
        }
        set {
            this.constantDecimalListField = value;
        }
    }
    
    public string simulationProperties {
        get {
            return this.simulationPropertiesField;
        }
        set {
            this.simulationPropertiesField = value;
        }
    }
    
    public string simulationClockTick {
        get {
            return this.simulationClockTickField;
        }
        set {
            this.simulationClockTickField = value;
        }
    }
    
    public plcCompilationBlock compilation {
        get {
            return this.compilationField;
        }
        set {
            this.compilationField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcGroup {
    
    private string captionField;
    
    private byte[] iconField;
    
    private plcEntry[] entryField;
    
    public string caption {
        get {
            return this.captionField;
        }
        set {
            this.captionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] icon {
        get {
            return this.iconField;
        }
        set {
            this.iconField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("entry")]
    public plcEntry[] entry {
        get {
            return this.entryField;
        }
        set {
            this.entryField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class PlcDefinition {
    
    private plcGroup[] groupField;
    
    private plcRegisterEntry[] internalRegistersField;
    
    private int flashMemorySizeInWordsField;
    
    private int ramMemoryTotalSizeInWordsField;
    
    private int ramMemoryStartPointInWordsField;
    
    private string languageField;
    
    public PlcDefinition() {
        this.languageField = "en";
    }
    
    [System.Xml.Serialization.XmlElementAttribute("group")]
    public plcGroup[] group {
        get {
            return this.groupField;
        }
        set {
            this.groupField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("entry", IsNullable=false)]
    public plcRegisterEntry[] internalRegisters {
        get {
            return this.internalRegistersField;
        }
        set {
            this.internalRegistersField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int flashMemorySizeInWords {
        get {
            return this.flashMemorySizeInWordsField;
        }
        set {
            this.flashMemorySizeInWordsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int ramMemoryTotalSizeInWords {
        get {
            return this.ramMemoryTotalSizeInWordsField;
        }
        set {
            this.ramMemoryTotalSizeInWordsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int ramMemoryStartPointInWords {
        get {
            return this.ramMemoryStartPointInWordsField;
        }
        set {
            this.ramMemoryStartPointInWordsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("en")]
    public string language {
        get {
            return this.languageField;
        }
        set {
            this.languageField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class descriptionType {
    
    private string longDescField;
    
    private string shortDescField;
    
    private int groupNumField;
    
    private int paramNumField;
    
    public string longDesc {
        get {
            return this.longDescField;
        }
        set {
            this.longDescField = value;
        }
    }
    
    public string shortDesc {
        get {
            return this.shortDescField;
        }
        set {
            this.shortDescField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int groupNum {
        get {
            return this.groupNumField;
        }
        set {
            this.groupNumField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int paramNum {
        get {
            return this.paramNumField;
        }
        set {
            this.paramNumField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class descriptionSet {
    
    private descriptionType[] descriptionField;
    
    private string languageField;
    
    [System.Xml.Serialization.XmlElementAttribute("description")]
    public descriptionType[] description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string language {
        get {
            return this.languageField;
        }
        set {
            this.languageField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class driveIconImage {
    
    private byte[] iconField;
    
    private int driveSizeField;
    
    public driveIconImage() {
        this.driveSizeField = -1;
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] icon {
        get {
            return this.iconField;
        }
        set {
            this.iconField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(-1)]
    public int driveSize {
        get {
            return this.driveSizeField;
        }
        set {
            this.driveSizeField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class driveCodeType {
    
    private string codeField;
    
    private int sizeField;
    
    private int voltage_kWField;
    
    private int voltage_HPField;
    
    private string power_kWField;
    
    private string power_HPField;
    
    private bool isDefaultCodeField;
    
    private int subCodeField;
    
    public driveCodeType() {
        this.isDefaultCodeField = false;
        this.subCodeField = 0;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string code {
        get {
            return this.codeField;
        }
        set {
            this.codeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int size {
        get {
            return this.sizeField;
        }
        set {
            this.sizeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int voltage_kW {
        get {
            return this.voltage_kWField;
        }
        set {
            this.voltage_kWField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int voltage_HP {
        get {
            return this.voltage_HPField;
        }
        set {
            this.voltage_HPField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string power_kW {
        get {
            return this.power_kWField;
        }
        set {
            this.power_kWField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string power_HP {
        get {
            return this.power_HPField;
        }
        set {
            this.power_HPField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool isDefaultCode {
        get {
            return this.isDefaultCodeField;
        }
        set {
            this.isDefaultCodeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int subCode {
        get {
            return this.subCodeField;
        }
        set {
            this.subCodeField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcRegisterEntry {

    private int addressField;

    private int maximumField;

    private int minimumField;

    private bool isDataField;

    private bool writeableField;

    private bool readableField;

    private bool showAsPercentageField;

    private bool showAsSpeedField;

    private string descriptionField;

    private string tooltipsField;

    private int resolutionField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int address {
        get {
            return this.addressField;
        }
        set {
            this.addressField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maximum {
        get {
            return this.maximumField;
        }
        set {
            this.maximumField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int minimum {
        get {
            return this.minimumField;
        }
        set {
            this.minimumField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isData {
        get {
            return this.isDataField;
        }
        set {
            this.isDataField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool writeable {
        get {
            return this.writeableField;
        }
        set {
            this.writeableField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool readable {
        get {
            return this.readableField;
        }
        set {
            this.readableField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool showAsPercentage {
        get {
            return this.showAsPercentageField;
        }
        set {
            this.showAsPercentageField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool showAsSpeed {
        get {
            return this.showAsSpeedField;
        }
        set {
            this.showAsSpeedField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string tooltips {
        get {
            return this.tooltipsField;
        }
        set {
            this.tooltipsField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int resolution {
        get {
            return this.resolutionField;
        }
        set {
            this.resolutionField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class filterValue {
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class interpolationValue {
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class readModbusValue {
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class writeModbusValue {
}

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/DriveDefinition.xsd")]
[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class plcLookUpTableValue {
}
