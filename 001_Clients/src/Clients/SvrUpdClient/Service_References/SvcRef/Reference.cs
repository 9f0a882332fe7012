namespace Jalnero.Lib.SvrUpdClient.SvcRef {
    using System.Data;
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://DfWsServer.dal", ConfigurationName="SvcRef.IFactory")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IFactory {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/QueryDataSet", ReplyAction="http://DfWsServer.dal/IFactory/QueryDataSetResponse")]
        byte[] QueryDataSet(string ConnID, string SQLString, string srcTable, int CmdTimeOut);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/ExecuteReader", ReplyAction="http://DfWsServer.dal/IFactory/ExecuteReaderResponse")]
        bool ExecuteReader(string ConnID, System.Data.CommandType commandType, string commandText, System.Data.SqlClient.SqlParameter[] commandParameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/ExecuteDatatable", ReplyAction="http://DfWsServer.dal/IFactory/ExecuteDatatableResponse")]
        byte[] ExecuteDatatable(string ConnID, System.Data.CommandType commandType, string commandText, string tableName, System.Data.SqlClient.SqlParameter[] commandParameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/SavedataDt", ReplyAction="http://DfWsServer.dal/IFactory/SavedataDtResponse")]
        string SavedataDt(string ConnID, byte[] CollectionDataDt, string KeyCol);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/SavedataDs", ReplyAction="http://DfWsServer.dal/IFactory/SavedataDsResponse")]
        string SavedataDs(string ConnID, byte[] CollectionDataDs, string KeyCol);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/Getdata", ReplyAction="http://DfWsServer.dal/IFactory/GetdataResponse")]
        System.Data.DataSet Getdata(string ConnID, string FrmTableString, string MasterWhere, string CurKey, System.Collections.Generic.Dictionary<string, string> DictDB, bool IsDetail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/AddData", ReplyAction="http://DfWsServer.dal/IFactory/AddDataResponse")]
        System.Data.DataSet AddData(string ConnID, string FrmTableString, string MasterWhere);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/DeleteData", ReplyAction="http://DfWsServer.dal/IFactory/DeleteDataResponse")]
        string DeleteData(string ConnID, byte[] dt, string DelKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/GetUpdateFileList", ReplyAction="http://DfWsServer.dal/IFactory/GetUpdateFileListResponse")]
        System.Data.DataTable GetUpdateFileList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/GetUpdateVersion", ReplyAction="http://DfWsServer.dal/IFactory/GetUpdateVersionResponse")]
        string GetUpdateVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/GetUpdateExCopy", ReplyAction="http://DfWsServer.dal/IFactory/GetUpdateExCopyResponse")]
        string[] GetUpdateExCopy();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/GetUpdateExMd5", ReplyAction="http://DfWsServer.dal/IFactory/GetUpdateExMd5Response")]
        string[] GetUpdateExMd5();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://DfWsServer.dal/IFactory/ReadByteFromFile", ReplyAction="http://DfWsServer.dal/IFactory/ReadByteFromFileResponse")]
        byte[] ReadByteFromFile(string strFilePath);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class FactoryClient : System.ServiceModel.ClientBase<Jalnero.Lib.SvrUpdClient.SvcRef.IFactory> {
        
        public FactoryClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public System.Data.DataTable GetUpdateFileList() {
            return base.Channel.GetUpdateFileList();
        }
        
        public string GetUpdateVersion() {
            return base.Channel.GetUpdateVersion();
        }
        
        public string[] GetUpdateExCopy() {
            return base.Channel.GetUpdateExCopy();
        }
        
        public string[] GetUpdateExMd5() {
            return base.Channel.GetUpdateExMd5();
        }
        
        public byte[] ReadByteFromFile(string strFilePath) {
            return base.Channel.ReadByteFromFile(strFilePath);
        }
    }
}
