/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivemaker.example/DriveDefinition.xsd")]
public class plcParamUnitList {
    
    private int[] indexField;
    
    private string[] textField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("index")]
    public int[] index {
        get {
            return this.indexField;
        }
        set {
            this.indexField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("text")]
    public string[] text {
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
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivemaker.example/DriveDefinition.xsd")]
public class resolutionDefinition {
    private int internalValueMinField;

    private int internalValueMaxField;

    private int displayResolutionField;

    private string conditionField;


    /// <remarks/>
    public resolutionDefinition() {
        this.internalValueMinField = -1000000;
        this.internalValueMaxField = 1000000;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(-1000000)]
    public int internalValueMin {
        get {
            return this.internalValueMinField;
        }
        set {
            this.internalValueMinField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(1000000)]
    public int internalValueMax {
        get {
            return this.internalValueMaxField;
        }
        set {
            this.internalValueMaxField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int displayResolution {
        get {
            return this.displayResolutionField;
        }
        set {
            this.displayResolutionField = value;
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
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivemaker.example/DriveDefinition.xsd")]
public class rangeType : parameterType {
    
    private string validRangesField;
    
    private int multiplierField;
    
    private string internalResolutionField;
    
    private resolutionDefinition[] displayResolutionField;
    
    private int displayDivisorField;
    
    private string defaultValueField;
    
    private string unitsField;
    
    private plcParamUnitList plcUnitsField;

    private bool signedField;

    private displayFormatSpecification displayFormatField;

    private bool readonlyField;

    private bool editableInConnectModeField;

    private bool noCtrlModeChangeInConnectModeField;

    private bool visibleField;

    private bool isAddressParamField;

    private bool affectsGroupVisibilityField;

    private int numberOfSubParamsField;

    private string lockedField;

    private string lockmessageField;

    public rangeType() {
        this.internalResolutionField = "0";
        this.displayDivisorField = 1;
        this.readonlyField = false;
        this.editableInConnectModeField = false;
        this.noCtrlModeChangeInConnectModeField = false;
        this.visibleField = true;
        this.isAddressParamField = false;
        this.affectsGroupVisibilityField = false;
        this.numberOfSubParamsField = 1;
        this.lockedField = "false";
        this.lockmessageField = "";
    }

    /// <remarks/>
    public string validRanges {
        get {
            return this.validRangesField;
        }
        set {
            this.validRangesField = value;
        }
    }
    
    /// <remarks/>
    public int multiplier {
        get {
            return this.multiplierField;
        }
        set {
            this.multiplierField = value;
        }
    }
    
    /// <remarks/>
    [System.ComponentModel.DefaultValueAttribute("0")]
    public string internalResolution {
        get {
            return this.internalResolutionField;
        }
        set {
            this.internalResolutionField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("displayResolution")]
    public resolutionDefinition[] displayResolution {
        get {
            return this.displayResolutionField;
        }
        set {
            this.displayResolutionField = value;
        }
    }
    
    /// <remarks/>
    [System.ComponentModel.DefaultValueAttribute(1)]
    public int displayDivisor {
        get {
            return this.displayDivisorField;
        }
        set {
            this.displayDivisorField = value;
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
    public string units {
        get {
            return this.unitsField;
        }
        set {
            this.unitsField = value;
        }
    }
    
    /// <remarks/>
    public plcParamUnitList plcUnits {
        get {
            return this.plcUnitsField;
        }
        set {
            this.plcUnitsField = value;
        }
    }
    
    /// <remarks/>
    public bool signed {
        get {
            return this.signedField;
        }
        set {
            this.signedField = value;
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
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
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
    [System.ComponentModel.DefaultValueAttribute(false)]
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
    [System.ComponentModel.DefaultValueAttribute(false)]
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
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool visible {
        get {
            return this.visibleField;
        }
        set {
            this.visibleField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool isAddressParam {
        get {
            return this.isAddressParamField;
        }
        set {
            this.isAddressParamField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool affectsGroupVisibility {
        get {
            return this.affectsGroupVisibilityField;
        }
        set {
            this.affectsGroupVisibilityField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(1)]
    public int numberOfSubParams {
        get {
            return this.numberOfSubParamsField;
        }
        set {
            this.numberOfSubParamsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("false")]
    public string locked {
        get { return this.lockedField; }
        set { this.lockedField = value; }
    }


    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("")]
    public string lockmessage
    {
        get { return this.lockmessageField; }
        set { this.lockmessageField = value; }
    }
}
