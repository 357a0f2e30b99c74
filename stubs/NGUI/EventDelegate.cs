/*
 * Stands in for NGUI: EventDelegate, the serializable "call this method on that behaviour" record
 * that tweens, buttons and event triggers keep in lists. Written from the game's callers.
 *
 * A delegate is made from a callback (a method group) or from a target behaviour and a method
 * name. Two delegates that name the same target and method are equal, so removing a freshly made
 * one removes the registered one. Parameters of a named method are filled from an object's field
 * or property (or from the object itself when no field is named) at the time of the call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// One argument of a named method: the value of obj.field, or obj itself when field is empty.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public Parameter() { }

		public Parameter(UnityEngine.Object obj) { this.obj = obj; }

		public Parameter(UnityEngine.Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		public object value
		{
			get
			{
				string name = this.field;
				if (obj == null) return null;
				if (string.IsNullOrEmpty(name)) return obj;

				for (Type t = obj.GetType(); t != null; t = t.BaseType)
				{
					PropertyInfo p = t.GetProperty(name, kMemberFlags);
					if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) return p.GetValue(obj, null);
					FieldInfo f = t.GetField(name, kMemberFlags);
					if (f != null) return f.GetValue(obj);
				}
				Debug.LogError("EventDelegate.Parameter: " + obj.GetType().Name + " has no field or property '" + name + "'");
				return null;
			}
		}
	}

	const BindingFlags kMemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	[SerializeField] MonoBehaviour m_Target;
	[SerializeField] string m_MethodName;
	[SerializeField] Parameter[] m_Parameters;

	[NonSerialized] Callback m_Callback;
	[NonSerialized] MethodInfo m_Method;

	public EventDelegate() { }

	public EventDelegate(Callback call) { Set(call); }

	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target
	{
		get { return m_Target; }
		set { m_Target = value; Invalidate(); }
	}

	public string methodName
	{
		get { return m_MethodName; }
		set { m_MethodName = value; Invalidate(); }
	}

	/// <summary>One entry per parameter of the named method (empty for a parameterless one).</summary>
	public Parameter[] parameters
	{
		get
		{
			Resolve();
			return m_Parameters;
		}
	}

	public void Set(Callback call)
	{
		m_Target = null;
		m_MethodName = null;
		m_Parameters = null;
		m_Method = null;
		m_Callback = call;
		if (call == null) return;

		MonoBehaviour mb = call.Target as MonoBehaviour;
		if (mb != null)
		{
			m_Target = mb;
			m_MethodName = call.Method.Name;
			m_Method = call.Method;
			m_Parameters = new Parameter[0];
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		m_Callback = null;
		m_Target = target;
		m_MethodName = methodName;
		Invalidate();
		Resolve();
	}

	void Invalidate()
	{
		m_Callback = null;
		m_Method = null;
	}

	/// <summary>Finds the named method on the target and sizes the parameter array to it.</summary>
	bool Resolve()
	{
		if (m_Method == null && m_Target != null && !string.IsNullOrEmpty(m_MethodName))
		{
			m_Method = FindMethod(m_Target.GetType(), m_MethodName, m_Parameters != null ? m_Parameters.Length : -1);
		}
		if (m_Method == null) return m_Callback != null;

		int count = m_Method.GetParameters().Length;
		if (m_Parameters == null || m_Parameters.Length != count)
		{
			Parameter[] list = new Parameter[count];
			for (int i = 0; i < count; ++i)
			{
				list[i] = (m_Parameters != null && i < m_Parameters.Length && m_Parameters[i] != null) ? m_Parameters[i] : new Parameter();
			}
			m_Parameters = list;
		}
		return true;
	}

	static MethodInfo FindMethod(Type type, string name, int preferredCount)
	{
		MethodInfo first = null;
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(kMemberFlags))
			{
				if (m.Name != name) continue;
				if (preferredCount < 0 || m.GetParameters().Length == preferredCount) return m;
				if (first == null) first = m;
			}
		}
		return first;
	}

	/// <summary>Runs the delegate. False when it has nothing (left) to call.</summary>
	public bool Execute()
	{
		// A callback bound to a behaviour that has since been destroyed is skipped.
		if (!ReferenceEquals(m_Target, null) && m_Target == null) return false;

		if (m_Callback != null)
		{
			m_Callback();
			return true;
		}
		if (!Resolve() || m_Method == null)
		{
			if (m_Target != null) Debug.LogError("EventDelegate: " + m_Target.GetType().Name + " has no method '" + m_MethodName + "'");
			return false;
		}

		ParameterInfo[] infos = m_Method.GetParameters();
		object[] args = null;
		if (infos.Length > 0)
		{
			args = new object[infos.Length];
			for (int i = 0; i < infos.Length; ++i)
			{
				object v = (m_Parameters[i] != null) ? m_Parameters[i].value : null;
				args[i] = Convert(v, infos[i].ParameterType);
			}
		}

		try
		{
			m_Method.Invoke(m_Target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	static object Convert(object v, Type type)
	{
		if (v != null && !type.IsInstanceOfType(v))
		{
			if (v is Component && type == typeof(GameObject)) v = ((Component)v).gameObject;
			else if (v is GameObject && typeof(Component).IsAssignableFrom(type)) v = ((GameObject)v).GetComponent(type);
			else if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) v = System.Convert.ChangeType(v, type);
		}
		if (v == null && type.IsValueType) v = Activator.CreateInstance(type);
		return v;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return false;

		Callback cb = obj as Callback;
		if (cb != null) return Equals(new EventDelegate(cb));

		EventDelegate del = obj as EventDelegate;
		if (del == null) return false;
		if (ReferenceEquals(del, this)) return true;

		bool named = !ReferenceEquals(m_Target, null) || !ReferenceEquals(del.m_Target, null);
		if (named) return m_Target == del.m_Target && m_MethodName == del.m_MethodName;
		return m_Callback == del.m_Callback;
	}

	public override int GetHashCode()
	{
		return (m_MethodName != null) ? m_MethodName.GetHashCode() : 0;
	}

	//_________________________________________________ lists

	/// <summary>
	/// Runs every delegate of the list. Delegates removed from the list by an earlier one of the
	/// same run are skipped.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null || list.Count == 0) return;

		EventDelegate[] snapshot = list.ToArray();
		for (int i = 0; i < snapshot.Length; ++i)
		{
			EventDelegate del = snapshot[i];
			if (del != null && ContainsInstance(list, del)) del.Execute();
		}
	}

	static bool ContainsInstance(List<EventDelegate> list, EventDelegate del)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			if (ReferenceEquals(list[i], del)) return true;
		}
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, new EventDelegate(callback));
	}

	/// <summary>Adds the delegate unless an equal one is already listed (that one is returned).</summary>
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null || del == null) return null;

		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(del)) return existing;
		}
		list.Add(del);
		return del;
	}

	/// <summary>Removes every delegate equal to the given one. True when one was removed.</summary>
	public static bool Remove(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null || del == null) return false;
		return list.RemoveAll(delegate(EventDelegate d) { return d != null && d.Equals(del); }) > 0;
	}
}
