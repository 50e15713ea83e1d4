#pragma warning disable 1591

/// <remarks/>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[global::System.SerializableAttribute()]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/ParamProgram.xsd")]
public class CompositeParam {
    
    private int groupNumField;
    
    private int paramNumField;
    
    private int currentValueField;
    
    private bool visibleField;
    
    /// <remarks/>
    public int groupNum {
        get {
            return this.groupNumField;
        }
        set {
            this.groupNumField = value;
        }
    }
    
    /// <remarks/>
    public int paramNum {
        get {
            return this.paramNumField;
        }
        set {
            this.paramNumField = value;
        }
    }
    
    /// <remarks/>
    public int currentValue {
        get {
            return this.currentValueField;
        }
        set {
            this.currentValueField = value;
        }
    }
    
    /// <remarks/>
    public bool visible {
        get {
            return this.visibleField;
        }
        set {
            this.visibleField = value;
        }
    }
}

/// <remarks/>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[global::System.SerializableAttribute()]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/ParamProgram.xsd")]
public class ListParam {
    
    private int groupNumField;
    
    private int paramNumField;
    
    private int currentValueField;
    
    private bool visibleField;
    
    /// <remarks/>
    public int groupNum {
        get {
            return this.groupNumField;
        }
        set {
            this.groupNumField = value;
        }
    }
    
    /// <remarks/>
    public int paramNum {
        get {
            return this.paramNumField;
        }
        set {
            this.paramNumField = value;
        }
    }
    
    /// <remarks/>
    public int currentValue {
        get {
            return this.currentValueField;
        }
        set {
            this.currentValueField = value;
        }
    }
    
    /// <remarks/>
    public bool visible {
        get {
            return this.visibleField;
        }
        set {
            this.visibleField = value;
        }
    }
}

/// <remarks/>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[global::System.SerializableAttribute()]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.drivevendor.example/ParamProgram.xsd")]
public class RangeParam {
    
    private int groupNumField;
    
    private int paramNumField;
    
    private int[] currentValueField;
    
    private string unitsField;
    
    private int[] maxField;
    
    private int[] minField;
    
    private byte[] boundaryField;
    
    private byte[] symbolField;
    
    private bool visibleField;
    
    private bool signFlagField;

    private bool showPlcParamField;

    private string descriptionField;

    private int decimalField;
    
    /// <remarks/>
    public int groupNum {
        get {
            return this.groupNumField;
        }
        set {
            this.groupNumField = value;
        }
    }
    
    /// <remarks/>
    public int paramNum {
        get {
            return this.paramNumField;
        }
        set {
            this.paramNumField = value;
        }
    }
    
    /// <remarks/>
    [global::System.Xml.Serialization.XmlElementAttribute("currentValue")]
    public int[] currentValue {
        get {
            return this.currentValueField;
        }
        set {
            this.currentValueField = value;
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
    [global::System.Xml.Serialization.XmlElementAttribute("max")]
    public int[] max {
        get {
            return this.maxField;
        }
        set {
            this.maxField = value;
        }
    }
    
    /// <remarks/>
    [global::System.Xml.Serialization.XmlElementAttribute("min")]
    public int[] min {
        get {
            return this.minField;
        }
        set {
            this.minField = value;
        }
    }

    /// <remarks/>
    [global::System.Xml.Serialization.XmlElementAttribute("boundary")]
    public byte[] boundary {
        get {
            return this.boundaryField;
        }
        set {
            this.boundaryField = value;
        }
    }
    
    /// <remarks/>
    [global::System.Xml.Serialization.XmlElementAttribute("symbol")]
    public byte[] symbol {
        get {
            return this.symbolField;
        }
        set {
            this.symbolField = value;
        }
    }
    
    /// <remarks/>
    public bool visible {
        get {
            return this.visibleField;
        }
        set {
            this.visibleField = value;
        }
    }
    
    /// <remarks/>
    public bool signFlag {
        get {
            return this.signFlagField;
        }
        set {
            this.signFlagField = value;
        }
    }

    public bool showPlcParam
    {
        get { return showPlcParamField; }
        set { showPlcParamField = value; }
    }

    public string description
    {
        get { return this.descriptionField; }
        set { this.descriptionField = value; }
    }

    public int @decimal
    {
        get { return this.decimalField; }
        set { this.decimalField = value; }
    }
}

#pragma warning restore 1591
