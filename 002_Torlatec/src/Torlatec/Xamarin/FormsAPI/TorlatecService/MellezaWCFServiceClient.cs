#pragma warning disable 1591

namespace Torlatec.Xamarin.FormsAPI.TorlatecService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MellezaWCFServiceClient : System.ServiceModel.ClientBase<IMellezaWCFService>, IMellezaWCFService {
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginC1Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndC1Delegate;
        
        private System.Threading.SendOrPostCallback onC1CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginC2Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndC2Delegate;
        
        private System.Threading.SendOrPostCallback onC2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginC3Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndC3Delegate;
        
        private System.Threading.SendOrPostCallback onC3CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginC4Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndC4Delegate;
        
        private System.Threading.SendOrPostCallback onC4CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginC5Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndC5Delegate;
        
        private System.Threading.SendOrPostCallback onC5CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginX1Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndX1Delegate;
        
        private System.Threading.SendOrPostCallback onX1CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginX2Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndX2Delegate;
        
        private System.Threading.SendOrPostCallback onX2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginX3Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndX3Delegate;
        
        private System.Threading.SendOrPostCallback onX3CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginX4Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndX4Delegate;
        
        private System.Threading.SendOrPostCallback onX4CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginX5Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndX5Delegate;
        
        private System.Threading.SendOrPostCallback onX5CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginW1Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndW1Delegate;
        
        private System.Threading.SendOrPostCallback onW1CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginW2Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndW2Delegate;
        
        private System.Threading.SendOrPostCallback onW2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginW3Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndW3Delegate;
        
        private System.Threading.SendOrPostCallback onW3CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginW4Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndW4Delegate;
        
        private System.Threading.SendOrPostCallback onW4CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginW5Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndW5Delegate;
        
        private System.Threading.SendOrPostCallback onW5CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginQ1Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndQ1Delegate;
        
        private System.Threading.SendOrPostCallback onQ1CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginQ2Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndQ2Delegate;
        
        private System.Threading.SendOrPostCallback onQ2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginQ3Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndQ3Delegate;
        
        private System.Threading.SendOrPostCallback onQ3CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginQ4Delegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndQ4Delegate;
        
        private System.Threading.SendOrPostCallback onQ4CompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginOpenDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.BeginOperationDelegate onBeginCloseDelegate;
        
        private System.ServiceModel.ClientBase<IMellezaWCFService>.EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public MellezaWCFServiceClient(EndpointConfiguration endpointConfiguration) : 
                base(MellezaWCFServiceClient.GetBindingForEndpoint(endpointConfiguration), MellezaWCFServiceClient.GetEndpointAddress(endpointConfiguration)) {
        }
        
        public MellezaWCFServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(MellezaWCFServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
        }
        
        public MellezaWCFServiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(MellezaWCFServiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
        }
        
        public MellezaWCFServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an H" +
                            "ttpCookieContainerBindingElement.");
                }
            }
        }
        
        public event System.EventHandler<C1CompletedEventArgs> C1Completed;
        
        public event System.EventHandler<C2CompletedEventArgs> C2Completed;
        
        public event System.EventHandler<C3CompletedEventArgs> C3Completed;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> C4Completed;
        
        public event System.EventHandler<C5CompletedEventArgs> C5Completed;
        
        public event System.EventHandler<X1CompletedEventArgs> X1Completed;
        
        public event System.EventHandler<X2CompletedEventArgs> X2Completed;
        
        public event System.EventHandler<X3CompletedEventArgs> X3Completed;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> X4Completed;
        
        public event System.EventHandler<X5CompletedEventArgs> X5Completed;
        
        public event System.EventHandler<W1CompletedEventArgs> W1Completed;
        
        public event System.EventHandler<W2CompletedEventArgs> W2Completed;
        
        public event System.EventHandler<W3CompletedEventArgs> W3Completed;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> W4Completed;
        
        public event System.EventHandler<W5CompletedEventArgs> W5Completed;
        
        public event System.EventHandler<Q1CompletedEventArgs> Q1Completed;
        
        public event System.EventHandler<Q2CompletedEventArgs> Q2Completed;
        
        public event System.EventHandler<Q3CompletedEventArgs> Q3Completed;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> Q4Completed;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginC1(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginC1(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        byte[] IMellezaWCFService.EndC1(System.IAsyncResult result) {
            return base.Channel.EndC1(result);
        }
        
        private System.IAsyncResult OnBeginC1(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginC1(Y, callback, asyncState);
        }
        
        private object[] OnEndC1(System.IAsyncResult result) {
            byte[] retVal = ((IMellezaWCFService)(this)).EndC1(result);
            return new object[] {
                    retVal};
        }
        
        private void OnC1Completed(object state) {
            if ((this.C1Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.C1Completed(this, new C1CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void C1Async(byte[] Y) {
            this.C1Async(Y, null);
        }
        
        /// <remarks/>
        public void C1Async(byte[] Y, object userState) {
            if ((this.onBeginC1Delegate == null)) {
                this.onBeginC1Delegate = new BeginOperationDelegate(this.OnBeginC1);
            }
            if ((this.onEndC1Delegate == null)) {
                this.onEndC1Delegate = new EndOperationDelegate(this.OnEndC1);
            }
            if ((this.onC1CompletedDelegate == null)) {
                this.onC1CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnC1Completed);
            }
            base.InvokeAsync(this.onBeginC1Delegate, new object[] {
                        Y}, this.onEndC1Delegate, this.onC1CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginC2(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginC2(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        long IMellezaWCFService.EndC2(System.IAsyncResult result) {
            return base.Channel.EndC2(result);
        }
        
        private System.IAsyncResult OnBeginC2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginC2(Y, callback, asyncState);
        }
        
        private object[] OnEndC2(System.IAsyncResult result) {
            long retVal = ((IMellezaWCFService)(this)).EndC2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnC2Completed(object state) {
            if ((this.C2Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.C2Completed(this, new C2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void C2Async(byte[] Y) {
            this.C2Async(Y, null);
        }
        
        /// <remarks/>
        public void C2Async(byte[] Y, object userState) {
            if ((this.onBeginC2Delegate == null)) {
                this.onBeginC2Delegate = new BeginOperationDelegate(this.OnBeginC2);
            }
            if ((this.onEndC2Delegate == null)) {
                this.onEndC2Delegate = new EndOperationDelegate(this.OnEndC2);
            }
            if ((this.onC2CompletedDelegate == null)) {
                this.onC2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnC2Completed);
            }
            base.InvokeAsync(this.onBeginC2Delegate, new object[] {
                        Y}, this.onEndC2Delegate, this.onC2CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginC3(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginC3(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torlatec.Common.ErrorCodes IMellezaWCFService.EndC3(System.IAsyncResult result) {
            return base.Channel.EndC3(result);
        }
        
        private System.IAsyncResult OnBeginC3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginC3(Y, callback, asyncState);
        }
        
        private object[] OnEndC3(System.IAsyncResult result) {
            Torlatec.Common.ErrorCodes retVal = ((IMellezaWCFService)(this)).EndC3(result);
            return new object[] {
                    retVal};
        }
        
        private void OnC3Completed(object state) {
            if ((this.C3Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.C3Completed(this, new C3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void C3Async(byte[] Y) {
            this.C3Async(Y, null);
        }
        
        /// <remarks/>
        public void C3Async(byte[] Y, object userState) {
            if ((this.onBeginC3Delegate == null)) {
                this.onBeginC3Delegate = new BeginOperationDelegate(this.OnBeginC3);
            }
            if ((this.onEndC3Delegate == null)) {
                this.onEndC3Delegate = new EndOperationDelegate(this.OnEndC3);
            }
            if ((this.onC3CompletedDelegate == null)) {
                this.onC3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnC3Completed);
            }
            base.InvokeAsync(this.onBeginC3Delegate, new object[] {
                        Y}, this.onEndC3Delegate, this.onC3CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginC4(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginC4(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void IMellezaWCFService.EndC4(System.IAsyncResult result) {
            base.Channel.EndC4(result);
        }
        
        private System.IAsyncResult OnBeginC4(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginC4(Y, callback, asyncState);
        }
        
        private object[] OnEndC4(System.IAsyncResult result) {
            ((IMellezaWCFService)(this)).EndC4(result);
            return null;
        }
        
        private void OnC4Completed(object state) {
            if ((this.C4Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.C4Completed(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void C4Async(byte[] Y) {
            this.C4Async(Y, null);
        }
        
        /// <remarks/>
        public void C4Async(byte[] Y, object userState) {
            if ((this.onBeginC4Delegate == null)) {
                this.onBeginC4Delegate = new BeginOperationDelegate(this.OnBeginC4);
            }
            if ((this.onEndC4Delegate == null)) {
                this.onEndC4Delegate = new EndOperationDelegate(this.OnEndC4);
            }
            if ((this.onC4CompletedDelegate == null)) {
                this.onC4CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnC4Completed);
            }
            base.InvokeAsync(this.onBeginC4Delegate, new object[] {
                        Y}, this.onEndC4Delegate, this.onC4CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginC5(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginC5(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torlatec.Common.ErrorCodes IMellezaWCFService.EndC5(System.IAsyncResult result) {
            return base.Channel.EndC5(result);
        }
        
        private System.IAsyncResult OnBeginC5(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginC5(Y, callback, asyncState);
        }
        
        private object[] OnEndC5(System.IAsyncResult result) {
            Torlatec.Common.ErrorCodes retVal = ((IMellezaWCFService)(this)).EndC5(result);
            return new object[] {
                    retVal};
        }
        
        private void OnC5Completed(object state) {
            if ((this.C5Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.C5Completed(this, new C5CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void C5Async(byte[] Y) {
            this.C5Async(Y, null);
        }
        
        /// <remarks/>
        public void C5Async(byte[] Y, object userState) {
            if ((this.onBeginC5Delegate == null)) {
                this.onBeginC5Delegate = new BeginOperationDelegate(this.OnBeginC5);
            }
            if ((this.onEndC5Delegate == null)) {
                this.onEndC5Delegate = new EndOperationDelegate(this.OnEndC5);
            }
            if ((this.onC5CompletedDelegate == null)) {
                this.onC5CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnC5Completed);
            }
            base.InvokeAsync(this.onBeginC5Delegate, new object[] {
                        Y}, this.onEndC5Delegate, this.onC5CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginX1(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginX1(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        byte[] IMellezaWCFService.EndX1(System.IAsyncResult result) {
            return base.Channel.EndX1(result);
        }
        
        private System.IAsyncResult OnBeginX1(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginX1(Y, callback, asyncState);
        }
        
        private object[] OnEndX1(System.IAsyncResult result) {
            byte[] retVal = ((IMellezaWCFService)(this)).EndX1(result);
            return new object[] {
                    retVal};
        }
        
        private void OnX1Completed(object state) {
            if ((this.X1Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.X1Completed(this, new X1CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void X1Async(byte[] Y) {
            this.X1Async(Y, null);
        }
        
        /// <remarks/>
        public void X1Async(byte[] Y, object userState) {
            if ((this.onBeginX1Delegate == null)) {
                this.onBeginX1Delegate = new BeginOperationDelegate(this.OnBeginX1);
            }
            if ((this.onEndX1Delegate == null)) {
                this.onEndX1Delegate = new EndOperationDelegate(this.OnEndX1);
            }
            if ((this.onX1CompletedDelegate == null)) {
                this.onX1CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnX1Completed);
            }
            base.InvokeAsync(this.onBeginX1Delegate, new object[] {
                        Y}, this.onEndX1Delegate, this.onX1CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginX2(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginX2(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        long IMellezaWCFService.EndX2(System.IAsyncResult result) {
            return base.Channel.EndX2(result);
        }
        
        private System.IAsyncResult OnBeginX2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginX2(Y, callback, asyncState);
        }
        
        private object[] OnEndX2(System.IAsyncResult result) {
            long retVal = ((IMellezaWCFService)(this)).EndX2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnX2Completed(object state) {
            if ((this.X2Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.X2Completed(this, new X2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void X2Async(byte[] Y) {
            this.X2Async(Y, null);
        }
        
        /// <remarks/>
        public void X2Async(byte[] Y, object userState) {
            if ((this.onBeginX2Delegate == null)) {
                this.onBeginX2Delegate = new BeginOperationDelegate(this.OnBeginX2);
            }
            if ((this.onEndX2Delegate == null)) {
                this.onEndX2Delegate = new EndOperationDelegate(this.OnEndX2);
            }
            if ((this.onX2CompletedDelegate == null)) {
                this.onX2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnX2Completed);
            }
            base.InvokeAsync(this.onBeginX2Delegate, new object[] {
                        Y}, this.onEndX2Delegate, this.onX2CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginX3(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginX3(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torlatec.Common.ErrorCodes IMellezaWCFService.EndX3(System.IAsyncResult result) {
            return base.Channel.EndX3(result);
        }
        
        private System.IAsyncResult OnBeginX3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginX3(Y, callback, asyncState);
        }
        
        private object[] OnEndX3(System.IAsyncResult result) {
            Torlatec.Common.ErrorCodes retVal = ((IMellezaWCFService)(this)).EndX3(result);
            return new object[] {
                    retVal};
        }
        
        private void OnX3Completed(object state) {
            if ((this.X3Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.X3Completed(this, new X3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void X3Async(byte[] Y) {
            this.X3Async(Y, null);
        }
        
        /// <remarks/>
        public void X3Async(byte[] Y, object userState) {
            if ((this.onBeginX3Delegate == null)) {
                this.onBeginX3Delegate = new BeginOperationDelegate(this.OnBeginX3);
            }
            if ((this.onEndX3Delegate == null)) {
                this.onEndX3Delegate = new EndOperationDelegate(this.OnEndX3);
            }
            if ((this.onX3CompletedDelegate == null)) {
                this.onX3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnX3Completed);
            }
            base.InvokeAsync(this.onBeginX3Delegate, new object[] {
                        Y}, this.onEndX3Delegate, this.onX3CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginX4(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginX4(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void IMellezaWCFService.EndX4(System.IAsyncResult result) {
            base.Channel.EndX4(result);
        }
        
        private System.IAsyncResult OnBeginX4(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginX4(Y, callback, asyncState);
        }
        
        private object[] OnEndX4(System.IAsyncResult result) {
            ((IMellezaWCFService)(this)).EndX4(result);
            return null;
        }
        
        private void OnX4Completed(object state) {
            if ((this.X4Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.X4Completed(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void X4Async(byte[] Y) {
            this.X4Async(Y, null);
        }
        
        /// <remarks/>
        public void X4Async(byte[] Y, object userState) {
            if ((this.onBeginX4Delegate == null)) {
                this.onBeginX4Delegate = new BeginOperationDelegate(this.OnBeginX4);
            }
            if ((this.onEndX4Delegate == null)) {
                this.onEndX4Delegate = new EndOperationDelegate(this.OnEndX4);
            }
            if ((this.onX4CompletedDelegate == null)) {
                this.onX4CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnX4Completed);
            }
            base.InvokeAsync(this.onBeginX4Delegate, new object[] {
                        Y}, this.onEndX4Delegate, this.onX4CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginX5(byte[] Y, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginX5(Y, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torlatec.Common.ErrorCodes IMellezaWCFService.EndX5(System.IAsyncResult result) {
            return base.Channel.EndX5(result);
        }
        
        private System.IAsyncResult OnBeginX5(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            return ((IMellezaWCFService)(this)).BeginX5(Y, callback, asyncState);
        }
        
        private object[] OnEndX5(System.IAsyncResult result) {
            Torlatec.Common.ErrorCodes retVal = ((IMellezaWCFService)(this)).EndX5(result);
            return new object[] {
                    retVal};
        }
        
        private void OnX5Completed(object state) {
            if ((this.X5Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.X5Completed(this, new X5CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void X5Async(byte[] Y) {
            this.X5Async(Y, null);
        }
        
        /// <remarks/>
        public void X5Async(byte[] Y, object userState) {
            if ((this.onBeginX5Delegate == null)) {
                this.onBeginX5Delegate = new BeginOperationDelegate(this.OnBeginX5);
            }
            if ((this.onEndX5Delegate == null)) {
                this.onEndX5Delegate = new EndOperationDelegate(this.OnEndX5);
            }
            if ((this.onX5CompletedDelegate == null)) {
                this.onX5CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnX5Completed);
            }
            base.InvokeAsync(this.onBeginX5Delegate, new object[] {
                        Y}, this.onEndX5Delegate, this.onX5CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginW1(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginW1(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        byte[] IMellezaWCFService.EndW1(System.IAsyncResult result) {
            return base.Channel.EndW1(result);
        }
        
        private System.IAsyncResult OnBeginW1(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginW1(Y, X, callback, asyncState);
        }
        
        private object[] OnEndW1(System.IAsyncResult result) {
            byte[] retVal = ((IMellezaWCFService)(this)).EndW1(result);
            return new object[] {
                    retVal};
        }
        
        private void OnW1Completed(object state) {
            if ((this.W1Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.W1Completed(this, new W1CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void W1Async(byte[] Y, byte[] X) {
            this.W1Async(Y, X, null);
        }
        
        /// <remarks/>
        public void W1Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginW1Delegate == null)) {
                this.onBeginW1Delegate = new BeginOperationDelegate(this.OnBeginW1);
            }
            if ((this.onEndW1Delegate == null)) {
                this.onEndW1Delegate = new EndOperationDelegate(this.OnEndW1);
            }
            if ((this.onW1CompletedDelegate == null)) {
                this.onW1CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnW1Completed);
            }
            base.InvokeAsync(this.onBeginW1Delegate, new object[] {
                        Y,
                        X}, this.onEndW1Delegate, this.onW1CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginW2(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginW2(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        long IMellezaWCFService.EndW2(System.IAsyncResult result) {
            return base.Channel.EndW2(result);
        }
        
        private System.IAsyncResult OnBeginW2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginW2(Y, X, callback, asyncState);
        }
        
        private object[] OnEndW2(System.IAsyncResult result) {
            long retVal = ((IMellezaWCFService)(this)).EndW2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnW2Completed(object state) {
            if ((this.W2Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.W2Completed(this, new W2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void W2Async(byte[] Y, byte[] X) {
            this.W2Async(Y, X, null);
        }
        
        /// <remarks/>
        public void W2Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginW2Delegate == null)) {
                this.onBeginW2Delegate = new BeginOperationDelegate(this.OnBeginW2);
            }
            if ((this.onEndW2Delegate == null)) {
                this.onEndW2Delegate = new EndOperationDelegate(this.OnEndW2);
            }
            if ((this.onW2CompletedDelegate == null)) {
                this.onW2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnW2Completed);
            }
            base.InvokeAsync(this.onBeginW2Delegate, new object[] {
                        Y,
                        X}, this.onEndW2Delegate, this.onW2CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginW3(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginW3(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torlatec.Common.ErrorCodes IMellezaWCFService.EndW3(System.IAsyncResult result) {
            return base.Channel.EndW3(result);
        }
        
        private System.IAsyncResult OnBeginW3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginW3(Y, X, callback, asyncState);
        }
        
        private object[] OnEndW3(System.IAsyncResult result) {
            Torlatec.Common.ErrorCodes retVal = ((IMellezaWCFService)(this)).EndW3(result);
            return new object[] {
                    retVal};
        }
        
        private void OnW3Completed(object state) {
            if ((this.W3Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.W3Completed(this, new W3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void W3Async(byte[] Y, byte[] X) {
            this.W3Async(Y, X, null);
        }
        
        /// <remarks/>
        public void W3Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginW3Delegate == null)) {
                this.onBeginW3Delegate = new BeginOperationDelegate(this.OnBeginW3);
            }
            if ((this.onEndW3Delegate == null)) {
                this.onEndW3Delegate = new EndOperationDelegate(this.OnEndW3);
            }
            if ((this.onW3CompletedDelegate == null)) {
                this.onW3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnW3Completed);
            }
            base.InvokeAsync(this.onBeginW3Delegate, new object[] {
                        Y,
                        X}, this.onEndW3Delegate, this.onW3CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginW4(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginW4(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void IMellezaWCFService.EndW4(System.IAsyncResult result) {
            base.Channel.EndW4(result);
        }
        
        private System.IAsyncResult OnBeginW4(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginW4(Y, X, callback, asyncState);
        }
        
        private object[] OnEndW4(System.IAsyncResult result) {
            ((IMellezaWCFService)(this)).EndW4(result);
            return null;
        }
        
        private void OnW4Completed(object state) {
            if ((this.W4Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.W4Completed(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void W4Async(byte[] Y, byte[] X) {
            this.W4Async(Y, X, null);
        }
        
        /// <remarks/>
        public void W4Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginW4Delegate == null)) {
                this.onBeginW4Delegate = new BeginOperationDelegate(this.OnBeginW4);
            }
            if ((this.onEndW4Delegate == null)) {
                this.onEndW4Delegate = new EndOperationDelegate(this.OnEndW4);
            }
            if ((this.onW4CompletedDelegate == null)) {
                this.onW4CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnW4Completed);
            }
            base.InvokeAsync(this.onBeginW4Delegate, new object[] {
                        Y,
                        X}, this.onEndW4Delegate, this.onW4CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginW5(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginW5(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torlatec.Common.ErrorCodes IMellezaWCFService.EndW5(System.IAsyncResult result) {
            return base.Channel.EndW5(result);
        }
        
        private System.IAsyncResult OnBeginW5(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginW5(Y, X, callback, asyncState);
        }
        
        private object[] OnEndW5(System.IAsyncResult result) {
            Torlatec.Common.ErrorCodes retVal = ((IMellezaWCFService)(this)).EndW5(result);
            return new object[] {
                    retVal};
        }
        
        private void OnW5Completed(object state) {
            if ((this.W5Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.W5Completed(this, new W5CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void W5Async(byte[] Y, byte[] X) {
            this.W5Async(Y, X, null);
        }
        
        /// <remarks/>
        public void W5Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginW5Delegate == null)) {
                this.onBeginW5Delegate = new BeginOperationDelegate(this.OnBeginW5);
            }
            if ((this.onEndW5Delegate == null)) {
                this.onEndW5Delegate = new EndOperationDelegate(this.OnEndW5);
            }
            if ((this.onW5CompletedDelegate == null)) {
                this.onW5CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnW5Completed);
            }
            base.InvokeAsync(this.onBeginW5Delegate, new object[] {
                        Y,
                        X}, this.onEndW5Delegate, this.onW5CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginQ1(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginQ1(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        byte[] IMellezaWCFService.EndQ1(System.IAsyncResult result) {
            return base.Channel.EndQ1(result);
        }
        
        private System.IAsyncResult OnBeginQ1(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginQ1(Y, X, callback, asyncState);
        }
        
        private object[] OnEndQ1(System.IAsyncResult result) {
            byte[] retVal = ((IMellezaWCFService)(this)).EndQ1(result);
            return new object[] {
                    retVal};
        }
        
        private void OnQ1Completed(object state) {
            if ((this.Q1Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.Q1Completed(this, new Q1CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void Q1Async(byte[] Y, byte[] X) {
            this.Q1Async(Y, X, null);
        }
        
        /// <remarks/>
        public void Q1Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginQ1Delegate == null)) {
                this.onBeginQ1Delegate = new BeginOperationDelegate(this.OnBeginQ1);
            }
            if ((this.onEndQ1Delegate == null)) {
                this.onEndQ1Delegate = new EndOperationDelegate(this.OnEndQ1);
            }
            if ((this.onQ1CompletedDelegate == null)) {
                this.onQ1CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnQ1Completed);
            }
            base.InvokeAsync(this.onBeginQ1Delegate, new object[] {
                        Y,
                        X}, this.onEndQ1Delegate, this.onQ1CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginQ2(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginQ2(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        long IMellezaWCFService.EndQ2(System.IAsyncResult result) {
            return base.Channel.EndQ2(result);
        }
        
        private System.IAsyncResult OnBeginQ2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginQ2(Y, X, callback, asyncState);
        }
        
        private object[] OnEndQ2(System.IAsyncResult result) {
            long retVal = ((IMellezaWCFService)(this)).EndQ2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnQ2Completed(object state) {
            if ((this.Q2Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.Q2Completed(this, new Q2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void Q2Async(byte[] Y, byte[] X) {
            this.Q2Async(Y, X, null);
        }
        
        /// <remarks/>
        public void Q2Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginQ2Delegate == null)) {
                this.onBeginQ2Delegate = new BeginOperationDelegate(this.OnBeginQ2);
            }
            if ((this.onEndQ2Delegate == null)) {
                this.onEndQ2Delegate = new EndOperationDelegate(this.OnEndQ2);
            }
            if ((this.onQ2CompletedDelegate == null)) {
                this.onQ2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnQ2Completed);
            }
            base.InvokeAsync(this.onBeginQ2Delegate, new object[] {
                        Y,
                        X}, this.onEndQ2Delegate, this.onQ2CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginQ3(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginQ3(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torlatec.Common.ErrorCodes IMellezaWCFService.EndQ3(System.IAsyncResult result) {
            return base.Channel.EndQ3(result);
        }
        
        private System.IAsyncResult OnBeginQ3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginQ3(Y, X, callback, asyncState);
        }
        
        private object[] OnEndQ3(System.IAsyncResult result) {
            Torlatec.Common.ErrorCodes retVal = ((IMellezaWCFService)(this)).EndQ3(result);
            return new object[] {
                    retVal};
        }
        
        private void OnQ3Completed(object state) {
            if ((this.Q3Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.Q3Completed(this, new Q3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void Q3Async(byte[] Y, byte[] X) {
            this.Q3Async(Y, X, null);
        }
        
        /// <remarks/>
        public void Q3Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginQ3Delegate == null)) {
                this.onBeginQ3Delegate = new BeginOperationDelegate(this.OnBeginQ3);
            }
            if ((this.onEndQ3Delegate == null)) {
                this.onEndQ3Delegate = new EndOperationDelegate(this.OnEndQ3);
            }
            if ((this.onQ3CompletedDelegate == null)) {
                this.onQ3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnQ3Completed);
            }
            base.InvokeAsync(this.onBeginQ3Delegate, new object[] {
                        Y,
                        X}, this.onEndQ3Delegate, this.onQ3CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMellezaWCFService.BeginQ4(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginQ4(Y, X, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void IMellezaWCFService.EndQ4(System.IAsyncResult result) {
            base.Channel.EndQ4(result);
        }
        
        private System.IAsyncResult OnBeginQ4(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Y = ((byte[])(inValues[0]));
            byte[] X = ((byte[])(inValues[1]));
            return ((IMellezaWCFService)(this)).BeginQ4(Y, X, callback, asyncState);
        }
        
        private object[] OnEndQ4(System.IAsyncResult result) {
            ((IMellezaWCFService)(this)).EndQ4(result);
            return null;
        }
        
        private void OnQ4Completed(object state) {
            if ((this.Q4Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.Q4Completed(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void Q4Async(byte[] Y, byte[] X) {
            this.Q4Async(Y, X, null);
        }
        
        /// <remarks/>
        public void Q4Async(byte[] Y, byte[] X, object userState) {
            if ((this.onBeginQ4Delegate == null)) {
                this.onBeginQ4Delegate = new BeginOperationDelegate(this.OnBeginQ4);
            }
            if ((this.onEndQ4Delegate == null)) {
                this.onEndQ4Delegate = new EndOperationDelegate(this.OnEndQ4);
            }
            if ((this.onQ4CompletedDelegate == null)) {
                this.onQ4CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnQ4Completed);
            }
            base.InvokeAsync(this.onBeginQ4Delegate, new object[] {
                        Y,
                        X}, this.onEndQ4Delegate, this.onQ4CompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        /// <remarks/>
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        /// <remarks/>
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override IMellezaWCFService CreateChannel() {
            return new MellezaWCFServiceClientChannel(this);
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.CustomBinding_IMellezaWCFService)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                result.Elements.Add(new System.ServiceModel.Channels.BinaryMessageEncodingBindingElement());
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = int.MaxValue;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IMellezaWCFService)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.MaxReceivedMessageSize = int.MaxValue;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.CustomBinding_IMellezaWCFService)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:53413/Services/MellezaWCFService.svc");
            }
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IMellezaWCFService)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:53413/Services/MellezaWCFService.svc/mobile");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private class MellezaWCFServiceClientChannel : ChannelBase<IMellezaWCFService>, IMellezaWCFService {
            
            public MellezaWCFServiceClientChannel(System.ServiceModel.ClientBase<IMellezaWCFService> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginC1(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("C1", _args, callback, asyncState);
                return _result;
            }
            
            public byte[] EndC1(System.IAsyncResult result) {
                object[] _args = new object[0];
                byte[] _result = ((byte[])(base.EndInvoke("C1", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginC2(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("C2", _args, callback, asyncState);
                return _result;
            }
            
            public long EndC2(System.IAsyncResult result) {
                object[] _args = new object[0];
                long _result = ((long)(base.EndInvoke("C2", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginC3(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("C3", _args, callback, asyncState);
                return _result;
            }
            
            public Torlatec.Common.ErrorCodes EndC3(System.IAsyncResult result) {
                object[] _args = new object[0];
                Torlatec.Common.ErrorCodes _result = ((Torlatec.Common.ErrorCodes)(base.EndInvoke("C3", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginC4(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("C4", _args, callback, asyncState);
                return _result;
            }
            
            public void EndC4(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("C4", _args, result);
            }
            
            public System.IAsyncResult BeginC5(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("C5", _args, callback, asyncState);
                return _result;
            }
            
            public Torlatec.Common.ErrorCodes EndC5(System.IAsyncResult result) {
                object[] _args = new object[0];
                Torlatec.Common.ErrorCodes _result = ((Torlatec.Common.ErrorCodes)(base.EndInvoke("C5", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginX1(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("X1", _args, callback, asyncState);
                return _result;
            }
            
            public byte[] EndX1(System.IAsyncResult result) {
                object[] _args = new object[0];
                byte[] _result = ((byte[])(base.EndInvoke("X1", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginX2(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("X2", _args, callback, asyncState);
                return _result;
            }
            
            public long EndX2(System.IAsyncResult result) {
                object[] _args = new object[0];
                long _result = ((long)(base.EndInvoke("X2", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginX3(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("X3", _args, callback, asyncState);
                return _result;
            }
            
            public Torlatec.Common.ErrorCodes EndX3(System.IAsyncResult result) {
                object[] _args = new object[0];
                Torlatec.Common.ErrorCodes _result = ((Torlatec.Common.ErrorCodes)(base.EndInvoke("X3", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginX4(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("X4", _args, callback, asyncState);
                return _result;
            }
            
            public void EndX4(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("X4", _args, result);
            }
            
            public System.IAsyncResult BeginX5(byte[] Y, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Y;
                System.IAsyncResult _result = base.BeginInvoke("X5", _args, callback, asyncState);
                return _result;
            }
            
            public Torlatec.Common.ErrorCodes EndX5(System.IAsyncResult result) {
                object[] _args = new object[0];
                Torlatec.Common.ErrorCodes _result = ((Torlatec.Common.ErrorCodes)(base.EndInvoke("X5", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginW1(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("W1", _args, callback, asyncState);
                return _result;
            }
            
            public byte[] EndW1(System.IAsyncResult result) {
                object[] _args = new object[0];
                byte[] _result = ((byte[])(base.EndInvoke("W1", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginW2(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("W2", _args, callback, asyncState);
                return _result;
            }
            
            public long EndW2(System.IAsyncResult result) {
                object[] _args = new object[0];
                long _result = ((long)(base.EndInvoke("W2", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginW3(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("W3", _args, callback, asyncState);
                return _result;
            }
            
            public Torlatec.Common.ErrorCodes EndW3(System.IAsyncResult result) {
                object[] _args = new object[0];
                Torlatec.Common.ErrorCodes _result = ((Torlatec.Common.ErrorCodes)(base.EndInvoke("W3", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginW4(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("W4", _args, callback, asyncState);
                return _result;
            }
            
            public void EndW4(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("W4", _args, result);
            }
            
            public System.IAsyncResult BeginW5(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("W5", _args, callback, asyncState);
                return _result;
            }
            
            public Torlatec.Common.ErrorCodes EndW5(System.IAsyncResult result) {
                object[] _args = new object[0];
                Torlatec.Common.ErrorCodes _result = ((Torlatec.Common.ErrorCodes)(base.EndInvoke("W5", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginQ1(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("Q1", _args, callback, asyncState);
                return _result;
            }
            
            public byte[] EndQ1(System.IAsyncResult result) {
                object[] _args = new object[0];
                byte[] _result = ((byte[])(base.EndInvoke("Q1", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginQ2(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("Q2", _args, callback, asyncState);
                return _result;
            }
            
            public long EndQ2(System.IAsyncResult result) {
                object[] _args = new object[0];
                long _result = ((long)(base.EndInvoke("Q2", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginQ3(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("Q3", _args, callback, asyncState);
                return _result;
            }
            
            public Torlatec.Common.ErrorCodes EndQ3(System.IAsyncResult result) {
                object[] _args = new object[0];
                Torlatec.Common.ErrorCodes _result = ((Torlatec.Common.ErrorCodes)(base.EndInvoke("Q3", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginQ4(byte[] Y, byte[] X, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Y;
                _args[1] = X;
                System.IAsyncResult _result = base.BeginInvoke("Q4", _args, callback, asyncState);
                return _result;
            }
            
            public void EndQ4(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("Q4", _args, result);
            }
        }
        
        public enum EndpointConfiguration {
            
            CustomBinding_IMellezaWCFService,
            
            BasicHttpBinding_IMellezaWCFService,
        }
    }
}
#pragma warning restore 1591
