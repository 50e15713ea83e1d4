using System;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(rangeType))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(compositeParameterType))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(listType))]
public partial class parameterType {
    
    private string propagationDefinitionField;
    
    private int paramNumberField;
    
    private bool realTimeUpdateField;
    
    private bool monitorModeField;
    
    private bool isVisibleField;
    
    private bool canCopyField;
    
    private bool showAutoField;
    
    private bool copyAndChangeGearField;
    
    private string isHiddenField;
    
    private int bulkTransferIndexField;

    private bool bulkTransferPriorityValueField;

    private bool isPLCParamField;

    private bool isVisibleEnabledField;

    /// <remarks/>
    public string propagationDefinition {
        get {
            return this.propagationDefinitionField;
        }
        set {
            this.propagationDefinitionField = value;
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
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool realTimeUpdate {
        get {
            return this.realTimeUpdateField;
        }
        set {
            this.realTimeUpdateField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool monitorMode {
        get {
            return this.monitorModeField;
        }
        set {
            this.monitorModeField = value;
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
    public bool canCopy {
        get {
            return this.canCopyField;
        }
        set {
            this.canCopyField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool showAuto {
        get {
            return this.showAutoField;
        }
        set {
            this.showAutoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool copyAndChangeGear {
        get {
            return this.copyAndChangeGearField;
        }
        set {
            this.copyAndChangeGearField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute("false")]
    public string isHidden {
        get {
            return this.isHiddenField;
        }
        set {
            this.isHiddenField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(0)]
    public int bulkTransferIndex {
        get {
            return this.bulkTransferIndexField;
        }
        set {
            this.bulkTransferIndexField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool bulkTransferPriorityValue {
        get {
            return this.bulkTransferPriorityValueField;
        }
        set {
            this.bulkTransferPriorityValueField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool isPLCParam {
        get {
            return this.isPLCParamField;
        }
        set {
            this.isPLCParamField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool isVisibleEnabled
    {
        get
        {
            return this.isVisibleEnabledField;
        }
        set
        {
            this.isVisibleEnabledField = value;
        }
    }
    
    public parameterType() {
        this.realTimeUpdateField = false;
        this.monitorModeField = false;
        this.isVisibleField = true;
        this.canCopyField = true;
        this.showAutoField = false;
        this.copyAndChangeGearField = false;
        this.isHiddenField = "false";
        this.bulkTransferIndexField = 0;
        this.bulkTransferPriorityValueField = false;
        this.isPLCParamField = false;
        this.isVisibleEnabledField = true;
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/DriveDefinition.xsd")]
public partial class compositeParameterType : parameterType {
    private compositeParameterComponentType[] componentsField;

    private bool[] readonlyField;

    private bool[] editableInConnectModeField;

    private bool[] noCtrlModeChangeInConnectModeField;

    private bool[] visibleField;
    
    private string lockedField;
    
    private string lockmessageField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("components")]
    public compositeParameterComponentType[] components {
        get {
            return this.componentsField;
        }
        set {
            this.componentsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("readonly")]
    public bool[] @readonly {
        get {
            return this.readonlyField;
        }
        set {
            this.readonlyField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("editableInConnectMode")]
    public bool[] editableInConnectMode {
        get {
            return this.editableInConnectModeField;
        }
        set {
            this.editableInConnectModeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("noCtrlModeChangeInConnectMode")]
    public bool[] noCtrlModeChangeInConnectMode {
        get {
            return this.noCtrlModeChangeInConnectModeField;
        }
        set {
            this.noCtrlModeChangeInConnectModeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("visible")]
    public bool[] visible {
        get {
            return this.visibleField;
        }
        set {
            this.visibleField = value;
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

    public compositeParameterType() {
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
public partial class compositeParameterComponentType {
    
    private parameterType itemField;
    
    private int bitShiftField;
    
    private int bitWidthField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("list", typeof(listType))]
    [System.Xml.Serialization.XmlElementAttribute("range", typeof(rangeType))]
    public parameterType Item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }
    
    /// <remarks/>
    public int bitShift {
        get {
            return this.bitShiftField;
        }
        set {
            this.bitShiftField = value;
        }
    }
    
    /// <remarks/>
    public int bitWidth {
        get {
            return this.bitWidthField;
        }
        set {
            this.bitWidthField = value;
        }
    }
}
