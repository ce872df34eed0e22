using System;
using App.Text.Decoding;

namespace LannoVo
{
	/// <summary>
	/// Class DataBinding.
	/// </summary>
	public class DataBinding
	{
		Planner m_Planner;
		object m_ServiceReference;
		Type m_Type;
		Delegate m_ReadHandler;


		/// <summary>
		/// Constructor+.
		/// </summary>
		/// <param name="planner">The planner.</param>
		/// <param name="serviceReference">The service reference.</param>
		public DataBinding(Planner planner, object serviceReference)
		{
			m_Planner = planner;
			m_ServiceReference = serviceReference;
			m_Type = serviceReference.GetType();

			System.Reflection.EventInfo info = m_Type.GetEvent(StringDecoder.Decode(313114900));
			if (info != null)
				info.AddEventHandler((object)m_ServiceReference, (Delegate)new EventHandler<System.ComponentModel.AsyncCompletedEventArgs>(DataBinding_CallbackEvt)); 

			info = m_Type.GetEvent(StringDecoder.Decode(313114901));
			if (info != null)
				info.AddEventHandler((object)m_ServiceReference, (Delegate)new EventHandler<System.ComponentModel.AsyncCompletedEventArgs>(DataBinding_CallbackEvt));

			info = m_Type.GetEvent(StringDecoder.Decode(313114899));
			if (info != null)
				info.AddEventHandler((object)m_ServiceReference, (Delegate)new EventHandler<System.ComponentModel.AsyncCompletedEventArgs>(DataBinding_CallbackEvt));

			info = m_Type.GetEvent(StringDecoder.Decode(313114902));
			if (info != null)
			{
				// Get the event handler type.
				Type eventHandlerType = info.EventHandlerType;

				// Obtain information about the Invoke method of the event handler.
				System.Reflection.MethodInfo invokeMethod = eventHandlerType.GetMethod(StringDecoder.Decode(313114900));

				// Get the parameter types.
				System.Reflection.ParameterInfo[] eventParams = invokeMethod.GetParameters();
				Type[] eventParamTypes = new Type[eventParams.Length];
				for (int i = 0; i < eventParams.Length; i++)
					eventParamTypes[i] = eventParams[i].ParameterType;

				// Build a dynamic assembly holding a handler method with matching return and parameter types.
				System.Reflection.AssemblyName name = new System.Reflection.AssemblyName();
				name.Name = StringDecoder.Decode(313114899);
				System.Reflection.Emit.AssemblyBuilder assemblyBuilder =
					AppDomain.CurrentDomain.DefineDynamicAssembly(
						name, System.Reflection.Emit.AssemblyBuilderAccess.Run
					);
				System.Reflection.Emit.ModuleBuilder moduleBuilder =
					assemblyBuilder.DefineDynamicModule(name.Name);
				System.Reflection.Emit.TypeBuilder typeBuilder =
					moduleBuilder.DefineType(
						StringDecoder.Decode(313114898), System.Reflection.TypeAttributes.Public
					);
				System.Reflection.Emit.MethodBuilder methodBuilder =
					typeBuilder.DefineMethod(
						StringDecoder.Decode(313114897), System.Reflection.MethodAttributes.Static |
						System.Reflection.MethodAttributes.Public,
						invokeMethod.ReturnType, eventParamTypes
					);

				System.Reflection.Emit.ILGenerator methodIL = methodBuilder.GetILGenerator();

				// Write a message line to the console.
				methodIL.EmitWriteLine(StringDecoder.Decode(313114896));

				// Return the appropriate value.
				methodIL.Emit(System.Reflection.Emit.OpCodes.Ret);

				// Create the dynamic type.
				Type myType = typeBuilder.CreateType();
				System.Reflection.MethodInfo paramMethod = myType.GetMethod(StringDecoder.Decode(313114897));

				// Create a delegate that points to the newly dynamic method.
				Delegate eventHandler = Delegate.CreateDelegate(
					eventHandlerType, paramMethod);

				// Assign the delegate to the event so the dynamic method is called when it fires.
				info.AddEventHandler(m_ServiceReference, eventHandler);
			}
		}


		/// <summary>
		/// Handles the CallbackEvt event of the DataBinding control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.AsyncCompletedEventArgs"/> instance containing the event data.</param>
		private void DataBinding_CallbackEvt(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
		}

		/// <summary>
		/// Inserts the specified planner event.
		/// </summary>
		/// <param name="plannerEvent">The planner event.</param>
		public void Insert(object plannerEvent)
		{
			System.Reflection.MethodInfo mi = m_Type.GetMethod(StringDecoder.Decode(313114903), new Type[] { plannerEvent.GetType() });
			if (mi != null)
				mi.Invoke(m_ServiceReference, new object[] { plannerEvent });
		}

		/// <summary>
		/// Updates the specified planner event.
		/// </summary>
		/// <param name="plannerEvent">The planner event.</param>
		public void Update(object plannerEvent)
		{
			System.Reflection.MethodInfo mi = m_Type.GetMethod(StringDecoder.Decode(313114903), new Type[] { plannerEvent.GetType() });
			if (mi != null)
				mi.Invoke(m_ServiceReference, new object[] { plannerEvent });
		}

		/// <summary>
		/// Deletes the specified planner event.
		/// </summary>
		/// <param name="plannerEvent">The planner event.</param>
		public void Delete(object plannerEvent)
		{
			System.Reflection.MethodInfo mi = m_Type.GetMethod(StringDecoder.Decode(313114902), new Type[] { plannerEvent.GetType() });
			if (mi != null)
				mi.Invoke(m_ServiceReference, new object[] { plannerEvent });
		}

		/// <summary>
		/// Reads the specified event handler.
		/// </summary>
		/// <param name="eventHandler">The event handler.</param>
		public void Read(Delegate eventHandler)
		{
			System.Reflection.EventInfo info = m_Type.GetEvent(StringDecoder.Decode(313114902));
			// The handler of the previous call is removed first, so only the latest one runs.
			if (info != null)
			{
				if (m_ReadHandler != null)
					info.RemoveEventHandler((object)m_ServiceReference, m_ReadHandler);
				info.AddEventHandler((object)m_ServiceReference, eventHandler);
				m_ReadHandler = eventHandler;
			}

			System.Reflection.MethodInfo mi = m_Type.GetMethod(StringDecoder.Decode(313114901), new Type[] { typeof(System.DateTime), typeof(System.DateTime) });
			if (mi != null)
				mi.Invoke(m_ServiceReference, new object[] { m_Planner.StartTime, m_Planner.EndTime });
		}
	}
}
