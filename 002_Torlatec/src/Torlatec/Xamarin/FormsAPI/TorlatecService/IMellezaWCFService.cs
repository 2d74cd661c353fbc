using System.CodeDom.Compiler;
using System.ServiceModel;
namespace Torlatec.Xamarin.FormsAPI.TorlatecService {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName = "TorlatecService.IMellezaWCFService")]
    public interface IMellezaWCFService {
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/C1", ReplyAction="http://tempuri.org/IMellezaWCFService/C1Response")]
        System.IAsyncResult BeginC1(byte[] Y, System.AsyncCallback callback, object asyncState);
        byte[] EndC1(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/C2", ReplyAction="http://tempuri.org/IMellezaWCFService/C2Response")]
        System.IAsyncResult BeginC2(byte[] Y, System.AsyncCallback callback, object asyncState);
        long EndC2(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/C3", ReplyAction="http://tempuri.org/IMellezaWCFService/C3Response")]
        System.IAsyncResult BeginC3(byte[] Y, System.AsyncCallback callback, object asyncState);
        Torlatec.Common.ErrorCodes EndC3(System.IAsyncResult result);
        
        [OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/C4")]
        System.IAsyncResult BeginC4(byte[] Y, System.AsyncCallback callback, object asyncState);
        void EndC4(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/C5", ReplyAction="http://tempuri.org/IMellezaWCFService/C5Response")]
        System.IAsyncResult BeginC5(byte[] Y, System.AsyncCallback callback, object asyncState);
        Torlatec.Common.ErrorCodes EndC5(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/X1", ReplyAction="http://tempuri.org/IMellezaWCFService/X1Response")]
        System.IAsyncResult BeginX1(byte[] Y, System.AsyncCallback callback, object asyncState);
        byte[] EndX1(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/X2", ReplyAction="http://tempuri.org/IMellezaWCFService/X2Response")]
        System.IAsyncResult BeginX2(byte[] Y, System.AsyncCallback callback, object asyncState);
        long EndX2(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/X3", ReplyAction="http://tempuri.org/IMellezaWCFService/X3Response")]
        System.IAsyncResult BeginX3(byte[] Y, System.AsyncCallback callback, object asyncState);
        Torlatec.Common.ErrorCodes EndX3(System.IAsyncResult result);
        
        [OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/X4")]
        System.IAsyncResult BeginX4(byte[] Y, System.AsyncCallback callback, object asyncState);
        void EndX4(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/X5", ReplyAction="http://tempuri.org/IMellezaWCFService/X5Response")]
        System.IAsyncResult BeginX5(byte[] Y, System.AsyncCallback callback, object asyncState);
        Torlatec.Common.ErrorCodes EndX5(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/W1", ReplyAction="http://tempuri.org/IMellezaWCFService/W1Response")]
        System.IAsyncResult BeginW1(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        byte[] EndW1(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/W2", ReplyAction="http://tempuri.org/IMellezaWCFService/W2Response")]
        System.IAsyncResult BeginW2(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        long EndW2(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/W3", ReplyAction="http://tempuri.org/IMellezaWCFService/W3Response")]
        System.IAsyncResult BeginW3(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        Torlatec.Common.ErrorCodes EndW3(System.IAsyncResult result);
        
        [OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/W4")]
        System.IAsyncResult BeginW4(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        void EndW4(System.IAsyncResult result);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IMellezaWCFService/W5", ReplyAction="http://tempuri.org/IMellezaWCFService/W5Response")]
        System.IAsyncResult BeginW5(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        Torlatec.Common.ErrorCodes EndW5(System.IAsyncResult result);

        [OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/IMellezaWCFService/Q1", ReplyAction = "http://tempuri.org/IMellezaWCFService/Q1Response")]
        System.IAsyncResult BeginQ1(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        byte[] EndQ1(System.IAsyncResult result);

        [OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/IMellezaWCFService/Q2", ReplyAction = "http://tempuri.org/IMellezaWCFService/Q2Response")]
        System.IAsyncResult BeginQ2(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        long EndQ2(System.IAsyncResult result);

        [OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/IMellezaWCFService/Q3", ReplyAction = "http://tempuri.org/IMellezaWCFService/Q3Response")]
        System.IAsyncResult BeginQ3(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        Torlatec.Common.ErrorCodes EndQ3(System.IAsyncResult result);

        [OperationContractAttribute(IsOneWay = true, AsyncPattern = true, Action = "http://tempuri.org/IMellezaWCFService/Q4")]
        System.IAsyncResult BeginQ4(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState);
        void EndQ4(System.IAsyncResult result);

    }
}
