// Classes of the drive definition file that the library reads: its lists, display formats,
// monitor, scope and service-parameter sections.

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class listType : parameterType {

    private listOptionType[] optionField;

    private string defaultValueField;

    private bool readonlyField;

    private bool editableInConnectModeField;

    private bool noCtrlModeChangeInConnectModeField;

    private bool affectsGroupVisibilityField;

    private string lockedField;

    private string lockmessageField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("option")]
    public listOptionType[] option {
        get {
            return this.optionField;
        }
        set {
            this.optionField = value;
        }
    }

    /// <remarks/>
    public string defaultValue {
        get {
            return this.defaultValueField;
        }
        set {
            this.defaultValueField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool @readonly {
        get {
            return this.readonlyField;
        }
        set {
            this.readonlyField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool editableInConnectMode {
        get {
            return this.editableInConnectModeField;
        }
        set {
            this.editableInConnectModeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool noCtrlModeChangeInConnectMode {
        get {
            return this.noCtrlModeChangeInConnectModeField;
        }
        set {
            this.noCtrlModeChangeInConnectModeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool affectsGroupVisibility {
        get {
            return this.affectsGroupVisibilityField;
        }
        set {
            this.affectsGroupVisibilityField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("false")]
    public string locked {
        get {
            return this.lockedField;
        }
        set {
            this.lockedField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("")]
    public string lockmessage {
        get {
            return this.lockmessageField;
        }
        set {
            this.lockmessageField = value;
        }
    }

    public listType() {
        this.lockedField = "false";
        this.lockmessageField = "";
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class listOptionType {

    private int optionValueField;

    private string optionTextField;

    private string conditionField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int optionValue {
        get {
            return this.optionValueField;
        }
        set {
            this.optionValueField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string optionText {
        get {
            return this.optionTextField;
        }
        set {
            this.optionTextField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string condition {
        get {
            return this.conditionField;
        }
        set {
            this.conditionField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class displayFormatSpecification {

    private string[] specifierField;

    private string formatStringField;

    private displayFormatLookup lookupField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("specifier")]
    public string[] specifier {
        get {
            return this.specifierField;
        }
        set {
            this.specifierField = value;
        }
    }

    /// <remarks/>
    public string formatString {
        get {
            return this.formatStringField;
        }
        set {
            this.formatStringField = value;
        }
    }

    /// <remarks/>
    public displayFormatLookup lookup {
        get {
            return this.lookupField;
        }
        set {
            this.lookupField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class displayFormatLookup {

    private displayFormatLookupEntry[] lookupEntryField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("lookupEntry")]
    public displayFormatLookupEntry[] lookupEntry {
        get {
            return this.lookupEntryField;
        }
        set {
            this.lookupEntryField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class displayFormatLookupEntry {

    private int keyField;

    private string textField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int key {
        get {
            return this.keyField;
        }
        set {
            this.keyField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class serviceParamDefinition {

    private serviceParamEntry[] paramIndiciesField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("paramIndicies")]
    public serviceParamEntry[] paramIndicies {
        get {
            return this.paramIndiciesField;
        }
        set {
            this.paramIndiciesField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class serviceParamEntry {

    private string descriptionField;

    private string unitsField;

    private string resolutionField;

    private int indexField;

    private bool useMotorPolesField;

    private displayFormatSpecification displayFormatField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string units {
        get {
            return this.unitsField;
        }
        set {
            this.unitsField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string resolution {
        get {
            return this.resolutionField;
        }
        set {
            this.resolutionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int index {
        get {
            return this.indexField;
        }
        set {
            this.indexField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool useMotorPoles {
        get {
            return this.useMotorPolesField;
        }
        set {
            this.useMotorPolesField = value;
        }
    }

    /// <remarks/>
    public displayFormatSpecification displayFormat {
        get {
            return this.displayFormatField;
        }
        set {
            this.displayFormatField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class upgradeRules {
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class monitorDefinition {

    private monitorValueType[] ItemsField;

    private string languageField;

    private bool supportBiPolarSpeedField;

    private bool showVariableinPanelField;

    private int userVariableCountField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("listMonitor", typeof(listMonitorType))]
    [System.Xml.Serialization.XmlElementAttribute("rangeMonitor", typeof(rangeMonitorType))]
    public monitorValueType[] Items {
        get {
            return this.ItemsField;
        }
        set {
            this.ItemsField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string language {
        get {
            return this.languageField;
        }
        set {
            this.languageField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool supportBiPolarSpeed {
        get {
            return this.supportBiPolarSpeedField;
        }
        set {
            this.supportBiPolarSpeedField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool showVariableinPanel {
        get {
            return this.showVariableinPanelField;
        }
        set {
            this.showVariableinPanelField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int userVariableCount {
        get {
            return this.userVariableCountField;
        }
        set {
            this.userVariableCountField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(listMonitorType))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(rangeMonitorType))]
public abstract partial class monitorValueType {

    private string descriptionField;

    private string toolTipsField;

    private int monitorVariableIndexField;

    private int protocolTypeField;

    private bool isUserConfigureField;

    private int groupNumberField;

    private int paramNumberField;

    private int maxLettersLengthField;

    private int maxValueField;

    private int minValueField;

    private bool isVisibleField;

    private bool isEnableField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string toolTips {
        get {
            return this.toolTipsField;
        }
        set {
            this.toolTipsField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int monitorVariableIndex {
        get {
            return this.monitorVariableIndexField;
        }
        set {
            this.monitorVariableIndexField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int protocolType {
        get {
            return this.protocolTypeField;
        }
        set {
            this.protocolTypeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isUserConfigure {
        get {
            return this.isUserConfigureField;
        }
        set {
            this.isUserConfigureField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int groupNumber {
        get {
            return this.groupNumberField;
        }
        set {
            this.groupNumberField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int paramNumber {
        get {
            return this.paramNumberField;
        }
        set {
            this.paramNumberField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxLettersLength {
        get {
            return this.maxLettersLengthField;
        }
        set {
            this.maxLettersLengthField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int maxValue {
        get {
            return this.maxValueField;
        }
        set {
            this.maxValueField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int minValue {
        get {
            return this.minValueField;
        }
        set {
            this.minValueField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool isVisible {
        get {
            return this.isVisibleField;
        }
        set {
            this.isVisibleField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool isEnable {
        get {
            return this.isEnableField;
        }
        set {
            this.isEnableField = value;
        }
    }

    public monitorValueType() {
        this.isVisibleField = true;
        this.isEnableField = true;
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class listMonitorType : monitorValueType {

    private listOptionMonitorType[] optionField;

    private bool isDriveStatusField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("option")]
    public listOptionMonitorType[] option {
        get {
            return this.optionField;
        }
        set {
            this.optionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isDriveStatus {
        get {
            return this.isDriveStatusField;
        }
        set {
            this.isDriveStatusField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class listOptionMonitorType {

    private int optionValueField;

    private string optionTextField;

    private displayFormatSpecification displayFormatField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int optionValue {
        get {
            return this.optionValueField;
        }
        set {
            this.optionValueField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string optionText {
        get {
            return this.optionTextField;
        }
        set {
            this.optionTextField = value;
        }
    }

    /// <remarks/>
    public displayFormatSpecification displayFormat {
        get {
            return this.displayFormatField;
        }
        set {
            this.displayFormatField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class rangeMonitorType : monitorValueType {

    private int decimalField;

    private int boundaryField;

    private string unitField;

    private bool isSpeedRelatedField;

    private bool isPowerUnitChangedField;

    private bool isSignedField;

    private displayFormatSpecification displayFormatField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int @decimal {
        get {
            return this.decimalField;
        }
        set {
            this.decimalField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int boundary {
        get {
            return this.boundaryField;
        }
        set {
            this.boundaryField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string unit {
        get {
            return this.unitField;
        }
        set {
            this.unitField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isSpeedRelated {
        get {
            return this.isSpeedRelatedField;
        }
        set {
            this.isSpeedRelatedField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isPowerUnitChanged {
        get {
            return this.isPowerUnitChangedField;
        }
        set {
            this.isPowerUnitChangedField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isSigned {
        get {
            return this.isSignedField;
        }
        set {
            this.isSignedField = value;
        }
    }

    /// <remarks/>
    public displayFormatSpecification displayFormat {
        get {
            return this.displayFormatField;
        }
        set {
            this.displayFormatField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class scopeDefinition {

    private scopeChannelEntry[] channelIndiciesField;

    private scopeTriggerTripCode[] triggerTripListField;

    private string languageField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("channelIndicies")]
    public scopeChannelEntry[] channelIndicies {
        get {
            return this.channelIndiciesField;
        }
        set {
            this.channelIndiciesField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("triggerTripList")]
    public scopeTriggerTripCode[] triggerTripList {
        get {
            return this.triggerTripListField;
        }
        set {
            this.triggerTripListField = value;
        }
    }

    /// <remarks/>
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

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class scopeChannelEntry {

    private string descriptionField;

    private string unitsField;

    private string minimumField;

    private string maximumField;

    private string resolutionField;

    private string defaultField;

    private string scalingField;

    private string toolTipsField;

    private int indexField;

    private int indexLowResField;

    private int bitsShiftRightField;

    private bool useMotorPolesField;

    private bool speedInRpmField;

    private bool displayPercentField;

    private bool isCurrentRelatedField;

    private bool isPowerUnitChangedField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string units {
        get {
            return this.unitsField;
        }
        set {
            this.unitsField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string minimum {
        get {
            return this.minimumField;
        }
        set {
            this.minimumField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string maximum {
        get {
            return this.maximumField;
        }
        set {
            this.maximumField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string resolution {
        get {
            return this.resolutionField;
        }
        set {
            this.resolutionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("")]
    public string @default {
        get {
            return this.defaultField;
        }
        set {
            this.defaultField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("")]
    public string scaling {
        get {
            return this.scalingField;
        }
        set {
            this.scalingField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string toolTips {
        get {
            return this.toolTipsField;
        }
        set {
            this.toolTipsField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int index {
        get {
            return this.indexField;
        }
        set {
            this.indexField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int indexLowRes {
        get {
            return this.indexLowResField;
        }
        set {
            this.indexLowResField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int bitsShiftRight {
        get {
            return this.bitsShiftRightField;
        }
        set {
            this.bitsShiftRightField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool useMotorPoles {
        get {
            return this.useMotorPolesField;
        }
        set {
            this.useMotorPolesField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool speedInRpm {
        get {
            return this.speedInRpmField;
        }
        set {
            this.speedInRpmField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool displayPercent {
        get {
            return this.displayPercentField;
        }
        set {
            this.displayPercentField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isCurrentRelated {
        get {
            return this.isCurrentRelatedField;
        }
        set {
            this.isCurrentRelatedField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isPowerUnitChanged {
        get {
            return this.isPowerUnitChangedField;
        }
        set {
            this.isPowerUnitChangedField = value;
        }
    }

    public scopeChannelEntry() {
        this.defaultField = "";
        this.scalingField = "";
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class scopeTriggerTripCode {

    private string nameField;

    private string tooltipField;

    private int indexField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string tooltip {
        get {
            return this.tooltipField;
        }
        set {
            this.tooltipField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int index {
        get {
            return this.indexField;
        }
        set {
            this.indexField = value;
        }
    }
}
