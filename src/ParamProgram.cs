using System;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elrivia.co.uk/ParamProgram.xsd")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.elrivia.co.uk/ParamProgram.xsd", IsNullable=false)]
public partial class ParamProgram {
    
    private DriveParamStore driveParameterSetField;

    public DriveParamStore driveParameterSet {
        get {
            return this.driveParameterSetField;
        }
        set {
            this.driveParameterSetField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/ParamProgram.xsd")]
public partial class DriveParamStore {
    
    private string driveTypeField;
    
    private decimal driveVersionField;
    
    private decimal driveFileVersionField;
    
    private int driveCodeField;
    
    private int driveSubCodeField;
    
    private string driveNameField;
    
    private string drivePowerUnitsField;
    
    private string driveCompanyNameField;
    
    private object[] itemsField;

    public DriveParamStore() 
    {
        this.driveSubCodeField = 0;
        this.drivePowerUnitsField = "kW";
        this.driveCompanyNameField = "";
    }
    
    public string DriveType {
        get {
            return this.driveTypeField;
        }
        set {
            this.driveTypeField = value;
        }
    }
    
    public decimal DriveVersion {
        get {
            return this.driveVersionField;
        }
        set {
            this.driveVersionField = value;
        }
    }
    
    public decimal DriveFileVersion {
        get {
            return this.driveFileVersionField;
        }
        set {
            this.driveFileVersionField = value;
        }
    }
    
    public int DriveCode {
        get {
            return this.driveCodeField;
        }
        set {
            this.driveCodeField = value;
        }
    }

    public int DriveSubCode {
        get {
            return this.driveSubCodeField;
        }
        set {
            this.driveSubCodeField = value;
        }
    }
    
    public string DriveName {
        get {
            return this.driveNameField;
        }
        set {
            this.driveNameField = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute("kW")]
    public string DrivePowerUnits {
        get {
            return this.drivePowerUnitsField;
        }
        set {
            this.drivePowerUnitsField = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute("")]
    public string DriveCompanyName {
        get {
            return this.driveCompanyNameField;
        }
        set {
            this.driveCompanyNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("LParam", typeof(ListParam))]
    [System.Xml.Serialization.XmlElementAttribute("CParam", typeof(CompositeParam))]
    [System.Xml.Serialization.XmlElementAttribute("RParam", typeof(RangeParam))]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
}
