// Stand-in for the Silverlight runtime, host side: Silverlight hands WCF replies to the UI thread. Mono's ClientBase
// completes them on a worker thread, so an endpoint behaviour (added to every endpoint of the app's ClientConfig)
// counts each call from request to reply and lets the host's pump wait, without running UI work, while a reply's
// completion runs on its worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;

namespace SilverlightHost
{
    public sealed class UiQueueBehaviorElement : BehaviorExtensionElement
    {
        public override Type BehaviorType { get { return typeof(UiQueue); } }
        protected override object CreateBehavior() { return new UiQueue(); }
    }

    public sealed class UiQueue : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }
        public void Validate(ServiceEndpoint endpoint) { }

        /// <summary>Runs on the UI thread as the client's first call opens its channel: that call is counted from here, since
        /// Mono sends it from a worker thread only after building the channel. Later calls are counted when they are sent,
        /// and the pump waits SettleTime for them to start.</summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            Dispatcher.Main.OperationStarted();
            clientRuntime.MessageInspectors.Add(new Inspector());
            if (Dispatcher.Main.SettleTime < SettleTime) Dispatcher.Main.SettleTime = SettleTime;
        }

        static readonly TimeSpan SettleTime = TimeSpan.FromMilliseconds(250);

        sealed class Inspector : IClientMessageInspector
        {
            int precounted = 1;

            public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
            {
                if (Interlocked.Exchange(ref precounted, 0) == 0) Dispatcher.Main.OperationStarted();
                return null;
            }

            /// <summary>The reply is in: the rest of this worker thread's work (the completion handlers) counts as UI work until it is done.</summary>
            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
                Dispatcher.Main.HandOver(Thread.CurrentThread);
                Dispatcher.Main.OperationCompleted();
            }
        }

        internal const string TempPrefix = "silverlight-host-";

        /// <summary>Writes a copy of the ClientConfig that adds this behaviour to each endpoint; returns its path.</summary>
        internal static string WriteConfig(string clientConfigPath)
        {
            var doc = XDocument.Load(clientConfigPath);
            var sm = doc.Root.Element("system.serviceModel");
            if (sm == null) return clientConfigPath;
            sm.Add(new XElement("extensions", new XElement("behaviorExtensions",
                new XElement("add", new XAttribute("name", "silverlightUiQueue"), new XAttribute("type", typeof(UiQueueBehaviorElement).AssemblyQualifiedName)))));
            sm.Add(new XElement("behaviors", new XElement("endpointBehaviors",
                new XElement("behavior", new XAttribute("name", "silverlightUiQueue"), new XElement("silverlightUiQueue")))));
            foreach (var ep in sm.Descendants("endpoint")) ep.SetAttributeValue("behaviorConfiguration", "silverlightUiQueue");
            var path = Path.Combine(Path.GetTempPath(), TempPrefix + Guid.NewGuid().ToString("N") + ".config");
            doc.Save(path);
            return path;
        }
    }
}
