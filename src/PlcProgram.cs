using System;
using System.Xml.Serialization;



[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elrivia.co.uk/PlcProgram.xsd")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.elrivia.co.uk/PlcProgram.xsd", IsNullable=false)]
public partial class PlcProgram {
    
    private string driveTypeField;
    
    private decimal firmwareField;
    
    private string programNameField;
    
    private SaveBlockType[] blocksField;
    
    private NetWorkType[] networksField;
   

    public PlcProgram() {
        this.programNameField = "";
    }

    public string driveType {
        get {
            return this.driveTypeField;
        }
        set {
            this.driveTypeField = value;
        }
    }
    
    public decimal firmware {
        get {
            return this.firmwareField;
        }
        set {
            this.firmwareField = value;
        }
    }

    public string programName {
        get {
            return this.programNameField;
        }
        set {
            this.programNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("blocks")]
    public SaveBlockType[] blocks {
        get {
            return this.blocksField;
        }
        set {
            this.blocksField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("networks")]
    public NetWorkType[] networks {
        get {
            return this.networksField;
        }
        set {
            this.networksField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/PlcProgram.xsd")]
public partial class SaveBlockType {
    
    private int idField;
    
    private int squenceIDField;
    
    private double topLeftXField;
    
    private double topLeftYField;
    
    private string plcEntryField;

    private bool inputEnabledShowField;

    private bool unsignedSetField;
    
    private string registerNameField;
    
    private DynamicPinType[] dynamicPinField;
    
    private PropertyType[] propertyField;
    
    private IndexListType[] indexListField;
    
    private LookupTableType[] lookUpTableField;
    

    public SaveBlockType() {
        this.registerNameField = "Program Name";
    }

    public int id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }

    public int squenceID {
        get {
            return this.squenceIDField;
        }
        set {
            this.squenceIDField = value;
        }
    }
    
    public double topLeftX {
        get {
            return this.topLeftXField;
        }
        set {
            this.topLeftXField = value;
        }
    }
    
    public double topLeftY {
        get {
            return this.topLeftYField;
        }
        set {
            this.topLeftYField = value;
        }
    }
    
    public string plcEntry {
        get {
            return this.plcEntryField;
        }
        set {
            this.plcEntryField = value;
        }
    }

    public bool inputEnabledShow
    {
        get
        {
            return this.inputEnabledShowField;
        }
        set
        {
            this.inputEnabledShowField = value;
        }
    }

    public bool UnsignedSet
    {
        get
        {
            return this.unsignedSetField;
        }
        set
        {
            this.unsignedSetField = value;
        }
    }

    public string registerName {
        get {
            return this.registerNameField;
        }
        set {
            this.registerNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("DynamicPin")]
    public DynamicPinType[] DynamicPin {
        get {
            return this.dynamicPinField;
        }
        set {
            this.dynamicPinField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Property")]
    public PropertyType[] Property {
        get {
            return this.propertyField;
        }
        set {
            this.propertyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("IndexList")]
    public IndexListType[] IndexList {
        get {
            return this.indexListField;
        }
        set {
            this.indexListField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("LookUpTable")]
    public LookupTableType[] LookUpTable {
        get {
            return this.lookUpTableField;
        }
        set {
            this.lookUpTableField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/PlcProgram.xsd")]
public partial class DynamicPinType {
    
    private string labelField;
    
    private int valueField;
    
    public string label {
        get {
            return this.labelField;
        }
        set {
            this.labelField = value;
        }
    }
    
    public int value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/PlcProgram.xsd")]
public partial class NetWorkType {
    
    private int netWorkIDField;
    
    private string networkSignalField;
    
    private NodeType[] nodesField;
    
    public int netWorkID {
        get {
            return this.netWorkIDField;
        }
        set {
            this.netWorkIDField = value;
        }
    }
    
    public string networkSignal {
        get {
            return this.networkSignalField;
        }
        set {
            this.networkSignalField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("nodes")]
    public NodeType[] nodes {
        get {
            return this.nodesField;
        }
        set {
            this.nodesField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/PlcProgram.xsd")]
public partial class NodeType {
    
    private int nodeIDField;
    
    private string pointTypeField;
    
    private int parentNodeField;
    
    private string orientationToParentField;

    private string pinNameField;
    
    private double xField;
    
    private double yField;

    public NodeType()
    {
        this.pinNameField = "";
    }
    
    public int nodeID {
        get {
            return this.nodeIDField;
        }
        set {
            this.nodeIDField = value;
        }
    }
    
    public string pointType {
        get {
            return this.pointTypeField;
        }
        set {
            this.pointTypeField = value;
        }
    }
    
    public int parentNode {
        get {
            return this.parentNodeField;
        }
        set {
            this.parentNodeField = value;
        }
    }
    
    public string orientationToParent {
        get {
            return this.orientationToParentField;
        }
        set {
            this.orientationToParentField = value;
        }
    }

    public string pinName {
        get {
            return this.pinNameField;
        }
        set {
            this.pinNameField = value;
        }
    }
    
    public double x {
        get {
            return this.xField;
        }
        set {
            this.xField = value;
        }
    }
    
    public double y {
        get {
            return this.yField;
        }
        set {
            this.yField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/PlcProgram.xsd")]
public partial class LookupTableType {
    
    private int indexField;
    
    private int valueField;
    
    public int index {
        get {
            return this.indexField;
        }
        set {
            this.indexField = value;
        }
    }
    
    public int value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/PlcProgram.xsd")]
public partial class IndexListType {
    
    private string comboIDField;
    
    private int selectedIndexField;
    
    private int selectedIndexLengthField;
    
    public string comboID {
        get {
            return this.comboIDField;
        }
        set {
            this.comboIDField = value;
        }
    }
    
    public int selectedIndex {
        get {
            return this.selectedIndexField;
        }
        set {
            this.selectedIndexField = value;
        }
    }
    
    public int selectedIndexLength {
        get {
            return this.selectedIndexLengthField;
        }
        set {
            this.selectedIndexLengthField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elrivia.co.uk/PlcProgram.xsd")]
public partial class PropertyType {
    
    private string labelField;
    
    private string valueField;
    
    public string label {
        get {
            return this.labelField;
        }
        set {
            this.labelField = value;
        }
    }
    
    public string value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}
