// Stand-in for UnityEngine.Events: UnityEvent keeps its persistent calls (the ones a scene or
// prefab wires, serialized and so copied by Instantiate with their targets) and its runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public string argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		internal void AddPersistentCall(Object target, string methodName, string argument)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		public int GetPersistentEventCount() { return persistentCalls.Count; }

		protected void InvokePersistent(object[] args)
		{
			foreach (PersistentCall call in persistentCalls.ToList())
			{
				if (call.target == null) continue;
				MethodInfo method = Host.FindMethod(call.target.GetType(), call.methodName, call.argument != null ? 1 : args.Length)
					?? Host.FindMethod(call.target.GetType(), call.methodName, 0);
				if (method == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
				ParameterInfo[] parameters = method.GetParameters();
				object[] values = parameters.Length == 0 ? null
					: call.argument != null ? new[] { Convert.ChangeType(call.argument, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) }
					: args;
				try
				{
					method.Invoke(call.target, values);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] private List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void RemoveListener(UnityAction call) { listeners.Remove(call); }

		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (UnityAction call in listeners.ToList()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
		}
	}
}
