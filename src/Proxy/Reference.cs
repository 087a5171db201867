namespace RALMEDEX.PerfSentry.QueryTool.UI.Proxy {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PerformanceCounterTestType", Namespace="http://schemas.datacontract.org/2004/07/RALMEDEX.Common.PerformanceData")]
    public enum PerformanceCounterTestType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LT = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GT = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GTE = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LTE = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EQ = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PerformanceDataRequest", Namespace="http://schemas.datacontract.org/2004/07/RALMEDEX.Common.PerformanceData")]
    public partial class PerformanceDataRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PerformanceObject[] ObjectsRequested { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StartTime { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime EndTime { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PerformanceObjectInstanceFilter[] InstanceFilters { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PerformanceCounterTestFilter[] PerformanceCounterTestFilters { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PerformanceObject", Namespace="http://schemas.datacontract.org/2004/07/RALMEDEX.Common.PerformanceData")]
    public partial class PerformanceObject : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PerformanceCounter[] Counters { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PerformanceCounter", Namespace="http://schemas.datacontract.org/2004/07/RALMEDEX.Common.PerformanceData")]
    public partial class PerformanceCounter : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PerformanceObjectInstanceFilter", Namespace="http://schemas.datacontract.org/2004/07/RALMEDEX.Common.PerformanceData")]
    public partial class PerformanceObjectInstanceFilter : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ObjectName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] InstanceNames { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PerformanceCounterTestFilter", Namespace="http://schemas.datacontract.org/2004/07/RALMEDEX.Common.PerformanceData")]
    public partial class PerformanceCounterTestFilter : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ObjectName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CounterName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PerformanceCounterTestType Type { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double ThresholdValue { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PerformanceData", Namespace="http://schemas.datacontract.org/2004/07/RALMEDEX.Common.PerformanceData")]
    public partial class PerformanceData : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ObjectNames { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PerformanceObjectData[][] ObjectData { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PerformanceObjectData", Namespace="http://schemas.datacontract.org/2004/07/RALMEDEX.Common.PerformanceData")]
    public partial class PerformanceObjectData : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CollectionTime { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] InstanceNames { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double>[][] Values { get; set; }
    }
}
namespace RALMEDEX.PerfSentry.QueryTool.UI.Proxy {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Proxy.IPerformanceDataMgmt")]
    public interface IPerformanceDataMgmt {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceDataMgmt/GetPerformanceData", ReplyAction="http://tempuri.org/IPerformanceDataMgmt/GetPerformanceDataResponse")]
        PerformanceData GetPerformanceData(PerformanceDataRequest Request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceDataMgmt/GetCounterNames", ReplyAction="http://tempuri.org/IPerformanceDataMgmt/GetCounterNamesResponse")]
        string[] GetCounterNames(string Object);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceDataMgmt/GetCollectionObjectNames", ReplyAction="http://tempuri.org/IPerformanceDataMgmt/GetCollectionObjectNamesResponse")]
        string[] GetCollectionObjectNames();
    }    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PerformanceDataMgmtClient : System.ServiceModel.ClientBase<IPerformanceDataMgmt>, IPerformanceDataMgmt {
        
        public PerformanceDataMgmtClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public PerformanceData GetPerformanceData(PerformanceDataRequest Request) {
            return Call(() => base.Channel.GetPerformanceData(Request));
        }
        
        public string[] GetCounterNames(string Object) {
            return Call(() => base.Channel.GetCounterNames(Object));
        }
        
        public string[] GetCollectionObjectNames() {
            return Call(() => base.Channel.GetCollectionObjectNames());
        }
        
        private static T Call<T>(System.Func<T> operation) {
            System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
            // Mono's WCF can hang until the send timeout when called under the WinForms SynchronizationContext.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            try {
                return operation();
            }
            finally {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
