namespace VelteVo.Accounts.PdfWebService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.zalnorex.com/")]
    public enum HtmlToPdfOrientation {
        
        /// <remarks/>
        Portrait,
        
        /// <remarks/>
        Landscape,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void HtmlToPdfCompletedEventHandler(object sender, HtmlToPdfCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void HtmlToPdfAdvancedCompletedEventHandler(object sender, HtmlToPdfAdvancedCompletedEventArgs e);
}
