/*
 * Saves and loads planner events through an arbitrary service object using reflection, finding its
 * events and methods by name. The constructor caches the object's type and subscribes to the
 * Insert, Update and Delete completion events. When GetEventsCompleted exists, it also subscribes
 * a handler emitted at runtime. Insert, Update and Delete each call the matching Async method, and
 * Read swaps in the caller's handler before requesting events for the planner's time range. A
 * missing event or method is skipped without error.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

using System.ComponentModel;

namespace VallaNix
{
    /// <summary>
    /// 임의의 서비스 레퍼런스에 대해 PlannerEvent를 서버에 저장한다.
    /// 미리 준비되어 있어야 하는 Event와 메서드
    /// InsertEventAsync(object), InsertEventCompleted
    /// UpdateEventAsync(object), UpdateEventCompleted
    /// DeleteEventAsync(object), DeleteEventCompleted
    /// 
    /// GetEventsAsync(DateTime, DateTime), GetEventsCompleted
    /// 
    /// </summary>
    public class DataBinding
    {
        /// <summary>
        /// Source of the StartTime and EndTime range that Read passes to GetEventsAsync.
        /// </summary>
        Planner Planner;
        /// <summary>
        /// Service Reference 객체
        /// </summary>
        object ServiceReference;
        Type ServiceReferenceType;
        /// <summary>
        /// Last delegate passed to Read, kept so the next Read can detach it; it starts null, so
        /// the first Read only adds.
        /// </summary>
        Delegate ReadEventHandler;
        public DataBinding(Planner planner, object serviceReference)
        {
            Planner = planner;

            ServiceReference = serviceReference;
            ServiceReferenceType = serviceReference.GetType();

            // Each completion event found must use EventHandler<AsyncCompletedEventArgs>, because
            // AddEventHandler throws when the handler's delegate type does not match the event's.
            EventInfo eventInfo = ServiceReferenceType.GetEvent("InsertEventCompleted");
            if (eventInfo != null)
            {
                eventInfo.AddEventHandler(ServiceReference, new EventHandler<AsyncCompletedEventArgs>(DataEventCompleted));
            }

            eventInfo = ServiceReferenceType.GetEvent("UpdateEventCompleted");
            if (eventInfo != null)
            {
                eventInfo.AddEventHandler(ServiceReference, new EventHandler<AsyncCompletedEventArgs>(DataEventCompleted));
            }

            eventInfo = ServiceReferenceType.GetEvent("DeleteEventCompleted");
            if (eventInfo != null)
            {
                eventInfo.AddEventHandler(ServiceReference, new EventHandler<AsyncCompletedEventArgs>(DataEventCompleted));
            }

            eventInfo = ServiceReferenceType.GetEvent("GetEventsCompleted");
            if (eventInfo != null)
            {
                // The event's delegate type depends on the service, so its Invoke signature is
                // copied to build a method with the same parameter and return types; for
                // EventHandler<T>, types becomes [object, T] and the return type is void.
                Type eventInfoType = eventInfo.EventHandlerType;
                MethodInfo methodInfo = eventInfoType.GetMethod("Invoke");
                ParameterInfo[] parameterInfos = methodInfo.GetParameters();
                Type[] types = new Type[parameterInfos.Length];
                for (int i = 0; i < parameterInfos.Length; i++)
                {
                    types[i] = parameterInfos[i].ParameterType;
                }

                AssemblyName aname = new AssemblyName();
                aname.Name = "DynamicTypes";
                // A new run-only dynamic assembly is defined on each constructor call, and its
                // emitted method body only writes a line to the console and returns.
                AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(aname, AssemblyBuilderAccess.Run);
                ModuleBuilder mb = ab.DefineDynamicModule(aname.Name);
                TypeBuilder tb = mb.DefineType("Handler", TypeAttributes.Public);
                MethodBuilder method = tb.DefineMethod("DynamicHandler",
                    MethodAttributes.Static | MethodAttributes.Public | MethodAttributes.Family | MethodAttributes.FamANDAssem,
                    methodInfo.ReturnType, types);
                ILGenerator il = method.GetILGenerator();
                il.EmitWriteLine("Event is raised.");
                il.Emit(OpCodes.Ret);
                Type myHandler = tb.CreateType();
                MethodInfo mi = myHandler.GetMethod("DynamicHandler");
                Delegate dlgt;
                // Binding succeeds because the static method's signature was copied from Invoke;
                // Read never removes this handler, so it runs alongside any handler Read adds.
                dlgt = Delegate.CreateDelegate(eventInfoType, mi);

                eventInfo.AddEventHandler(ServiceReference, dlgt);
            }
        }

        void DataEventCompleted(object sender, AsyncCompletedEventArgs e)
        {
        }

        private void ReadEventsCompleted(object sender, AsyncCompletedEventArgs e)
        {

        }
        
        public void Insert(object plannerEvent)
        {
            // A null event throws NullReferenceException here; the method is looked up by the
            // event's runtime type, and if it is not found the call does nothing.
            MethodInfo method = ServiceReferenceType.GetMethod("InsertEventAsync", new Type[] { plannerEvent.GetType() });
            if (method != null)
            {
                method.Invoke(ServiceReference, new object[] { plannerEvent });
            }


        }

        public void Update(object plannerEvent)
        {
            // Same lookup-and-invoke steps as Insert, using UpdateEventAsync.
            MethodInfo method = ServiceReferenceType.GetMethod("UpdateEventAsync", new Type[] { plannerEvent.GetType() });
            if (method != null)
            {
                method.Invoke(ServiceReference, new object[] { plannerEvent });
            }
        }

        public void Delete(object plannerEvent)
        {
            MethodInfo method = ServiceReferenceType.GetMethod("DeleteEventAsync", new Type[] { plannerEvent.GetType() });
            if (method != null)
            {
                method.Invoke(ServiceReference, new object[] { plannerEvent });
            }
        }

        /// <summary>
        /// The handler from the previous call is removed before the new one is added, so only
        /// the latest handler runs on each completion.
        /// </summary>
        public void Read(Delegate eventHandler)
        {
            EventInfo eventInfo = ServiceReferenceType.GetEvent("GetEventsCompleted");
            if (eventInfo != null)
            {
                if (ReadEventHandler != null)
                {
                    eventInfo.RemoveEventHandler(ServiceReference, ReadEventHandler);
                }
                // eventHandler must match the event's delegate type or AddEventHandler throws; if
                // the event is missing, nothing is attached, but the request below is still sent.
                eventInfo.AddEventHandler(ServiceReference, eventHandler);
                ReadEventHandler = eventHandler;
            }

            MethodInfo method = ServiceReferenceType.GetMethod("GetEventsAsync", new Type[] { typeof(DateTime), typeof(DateTime) });
            if (method != null)
            {
                // The range is read from the planner when Read is called, so each request uses its
                // current StartTime and EndTime.
                method.Invoke(ServiceReference, new object[] { Planner.StartTime, Planner.EndTime });
                
            }
        }
    }
}
