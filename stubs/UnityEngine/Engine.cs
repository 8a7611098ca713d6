// Stand-in for the Unity player loop internals: object registry, messages, activation, destruction, coroutines, async operations, 2D trigger contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		sealed class Messages
		{
			/// <summary>
			/// Only these messages are ever sent here, whereas Unity also sends FixedUpdate,
			/// OnTriggerStay2D, OnTriggerExit2D and many more.
			/// </summary>
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter2D;
		}

		static readonly Dictionary<Type, Messages> msMessages = new Dictionary<Type, Messages>();
		static List<GameObject> msObjects = new List<GameObject>();
		static List<Component> msComponents = new List<Component>();
		static List<Coroutine> msCoroutines = new List<Coroutine>();
		static List<AsyncOperation> msOperations = new List<AsyncOperation>();
		static List<Object> msToDestroy = new List<Object>();
		internal static long msFrameIndex;
		static long msEndOfFrameIndex;

		internal static void Register(GameObject go) { msObjects.Add(go); }
		internal static void Register(Component c) { msComponents.Add(c); }

		internal static void Replace(Component old, Component c)
		{
			int i = msComponents.IndexOf(old);
			if(i >= 0)
				msComponents[i] = c;
		}

		internal static List<Component> Components() { return msComponents; }

		internal static List<GameObject> GameObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach(GameObject go in msObjects)
				if(!go.mDestroyed)
					result.Add(go);
			return result;
		}

		// ---- messages ----

		static Messages GetMessages(Type t)
		{
			lock(msMessages)
			{
				Messages m;
				if(!msMessages.TryGetValue(t, out m))
				{
					m = new Messages
					{
						Awake = Find(t, "Awake"),
						OnEnable = Find(t, "OnEnable"),
						Start = Find(t, "Start"),
						Update = Find(t, "Update"),
						LateUpdate = Find(t, "LateUpdate"),
						OnDisable = Find(t, "OnDisable"),
						OnDestroy = Find(t, "OnDestroy"),
						OnTriggerEnter2D = Find(t, "OnTriggerEnter2D", typeof(Collider2D)),
					};
					msMessages[t] = m;
				}
				return m;
			}
		}

		static MethodInfo Find(Type t, string name, params Type[] parameters)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for(; t != null && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, flags, null, parameters, null);
				if(m != null)
					return m;
			}
			return null;
		}

		static void Send(Component c, MethodInfo m, params object[] args)
		{
			if(m == null)
				return;
			try
			{
				object result = m.Invoke(c, args);
				IEnumerator routine = result as IEnumerator;
				if(routine != null && c is MonoBehaviour)
					StartCoroutine((MonoBehaviour)c, routine);
			}
			catch(TargetInvocationException ex)
			{
				LogException(ex.InnerException ?? ex);
			}
		}

		internal static void LogException(Exception ex) { Console.Error.WriteLine(ex.ToString()); }

		// ---- activation ----

		// Brings a component's Awake/OnEnable/OnDisable up to date with its object's state.
		internal static void Refresh(Component c)
		{
			if(c.mDestroyed || c.mGameObject == null)
				return;
			GameObject go = c.mGameObject;
			bool active = !c.mDestroying && go.activeInHierarchy;
			if(active && !c.mAwoken)
			{
				c.mAwoken = true;
				Send(c, GetMessages(c.GetType()).Awake);
				active = !c.mDestroying && !c.mDestroyed && go.activeInHierarchy;
			}
			Behaviour b = c as Behaviour;
			if(b == null)
				return;
			bool run = active && b.mEnabled;
			if(run && !b.mRunning)
			{
				b.mRunning = true;
				Send(b, GetMessages(b.GetType()).OnEnable);
			}
			else if(!run && b.mRunning)
			{
				b.mRunning = false;
				Send(b, GetMessages(b.GetType()).OnDisable);
			}
		}

		internal static void Propagate(GameObject go, bool nowActive)
		{
			foreach(Component c in go.mComponents.ToArray())
			{
				if(!nowActive && c is MonoBehaviour && !go.activeInHierarchy)
					StopCoroutines((MonoBehaviour)c);
				Refresh(c);
			}
			foreach(Transform child in go.mTransform.mChildren.ToArray())
				if(child.mGameObject.mActiveSelf)
					Propagate(child.mGameObject, nowActive);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj)
		{
			if(obj == null)
				return;
			if(!msToDestroy.Contains(obj))
				msToDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if(obj == null)
				return;
			if(obj is GameObject)
				DestroyGameObject((GameObject)obj);
			else if(obj is Transform)
				Console.Error.WriteLine("Can't destroy Transform component of '" + obj.name + "'.");
			else if(obj is Component)
				DestroyComponent((Component)obj);
			else
				obj.mDestroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if(go.mDestroying || go.mDestroyed)
				return;
			bool was = go.activeInHierarchy;
			go.mDestroying = true;
			if(was)
				Propagate(go, false);
			DestroyTree(go);
			Transform parent = go.mTransform.mParent;
			if(parent != null)
				parent.mChildren.Remove(go.mTransform);
		}

		static void DestroyTree(GameObject go)
		{
			go.mDestroying = true;
			foreach(Component c in go.mComponents.ToArray())
			{
				c.mDestroying = true;
				if(c is MonoBehaviour)
					StopCoroutines((MonoBehaviour)c);
				if(c.mAwoken && !c.mDestroyed)
					Send(c, GetMessages(c.GetType()).OnDestroy);
				c.mDestroyed = true;
			}
			go.mDestroyed = true;
			foreach(Transform child in go.mTransform.mChildren.ToArray())
				DestroyTree(child.mGameObject);
		}

		static void DestroyComponent(Component c)
		{
			if(c.mDestroying || c.mDestroyed)
				return;
			c.mDestroying = true;
			if(c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c);
			Refresh(c);
			if(c.mAwoken)
				Send(c, GetMessages(c.GetType()).OnDestroy);
			c.mDestroyed = true;
			c.mGameObject.mComponents.Remove(c);
		}

		static void Compact()
		{
			msObjects.RemoveAll(go => go.mDestroyed);
			msComponents.RemoveAll(c => c.mDestroyed);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if(routine == null)
			{
				Console.Error.WriteLine("StartCoroutine: routine is null");
				return null;
			}
			if(owner.mDestroyed || owner.mDestroying || !owner.mGameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			msCoroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach(Coroutine co in msCoroutines)
				if(co.mOwner == owner)
					co.mDone = true;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.mRoutine.MoveNext();
			}
			catch(Exception ex)
			{
				LogException(ex);
				more = false;
			}
			if(co.mDone)
				return;
			if(!more)
			{
				co.mDone = true;
				// A coroutine waiting for this one goes on at once, as in Unity.
				foreach(Coroutine parent in msCoroutines.ToArray())
					if(!parent.mDone && parent.mWait == co)
						Step(parent);
				return;
			}
			object wait = co.mRoutine.Current;
			co.mResumeFrame = Time.msFrameCount + 1;
			co.mEndOfFrameMark = msEndOfFrameIndex;
			if(wait is WaitForSeconds)
				co.mResumeTime = Time.msTime + ((WaitForSeconds)wait).mSeconds;
			else if(wait is IEnumerator)
				wait = StartCoroutine(co.mOwner, (IEnumerator)wait);
			co.mWait = wait;
		}

		static bool Ready(Coroutine co)
		{
			object wait = co.mWait;
			if(Time.msFrameCount < co.mResumeFrame)
				return false;
			if(wait is WaitForSeconds)
				return Time.msTime >= co.mResumeTime - 1e-6;
			if(wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			if(wait is Coroutine)
				return ((Coroutine)wait).mDone;
			return true;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			if(endOfFrame)
				msEndOfFrameIndex++;
			foreach(Coroutine co in msCoroutines.ToArray())
			{
				if(co.mDone)
					continue;
				if(endOfFrame)
				{
					if(co.mWait is WaitForEndOfFrame && co.mEndOfFrameMark < msEndOfFrameIndex)
						Step(co);
				}
				else if(!(co.mWait is WaitForEndOfFrame) && Ready(co))
					Step(co);
			}
			msCoroutines.RemoveAll(co => co.mDone);
		}

		// ---- async operations ----

		internal static void AddOperation(AsyncOperation op)
		{
			op.mFrame = msFrameIndex;
			msOperations.Add(op);
		}

		static void CompleteOperations()
		{
			foreach(AsyncOperation op in msOperations.ToArray())
			{
				// Every operation here completes at the end of the frame after the one it was made
				// in, whereas Unity's take as long as their loading does.
				if(op.mFrame >= msFrameIndex)
					continue;
				msOperations.Remove(op);
				try
				{
					if(op.mOnComplete != null)
						op.mOnComplete();
				}
				catch(Exception ex)
				{
					LogException(ex);
				}
				op.mDone = true;
			}
		}

		// ---- frame ----

		internal static void Frame()
		{
			msFrameIndex++;
			Component[] all = msComponents.ToArray();
			foreach(Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && mb.mRunning && !mb.mStarted && !mb.mDestroyed)
				{
					mb.mStarted = true;
					Send(mb, GetMessages(mb.GetType()).Start);
				}
			}
			StepTriggers(all);
			foreach(Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && mb.mRunning && mb.mStarted && !mb.mDestroyed)
					Send(mb, GetMessages(mb.GetType()).Update);
			}
			StepCoroutines(false);
			foreach(Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && mb.mRunning && mb.mStarted && !mb.mDestroyed)
					Send(mb, GetMessages(mb.GetType()).LateUpdate);
			}
			StepCoroutines(true);
			PlayerPrefs.OnFrameEnd();
			CompleteOperations();
			ProcessDestroys();
			Time.Step();
		}

		// ---- 2D physics ----

		// Pairs (collider, trigger) that overlapped at the last step: a pair sends OnTriggerEnter2D when it begins.
		static HashSet<(Collider2D, Collider2D)> msTouching = new HashSet<(Collider2D, Collider2D)>();

		// As Unity's physics step before Update: a collider that is no trigger and comes to overlap a
		// trigger sends OnTriggerEnter2D to the scripts of both objects, each given the other collider.
		static void StepTriggers(Component[] all)
		{
			// Only circle colliders are tested, once per frame and with no Rigidbody2D or layer
			// check, whereas Unity's physics steps on its fixed timestep, needs a Rigidbody2D on
			// one of the pair and honours the layer collision matrix.
			List<CircleCollider2D> colliders = new List<CircleCollider2D>();
			foreach(Component c in all)
				if(c is CircleCollider2D && ((CircleCollider2D)c).mRunning)
					colliders.Add((CircleCollider2D)c);
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			foreach(CircleCollider2D mover in colliders)
				foreach(CircleCollider2D trigger in colliders)
				{
					if(mover.isTrigger || !trigger.isTrigger || !mover.mRunning || !trigger.mRunning)
						continue;
					Vector3 d = mover.transform.position - trigger.transform.position;
					float reach = mover.radius + trigger.radius;
					if(d.x * d.x + d.y * d.y > reach * reach)
						continue;
					touching.Add((mover, trigger));
					if(msTouching.Contains((mover, trigger)))
						continue;
					SendTriggerEnter(trigger.mGameObject, mover);
					SendTriggerEnter(mover.mGameObject, trigger);
				}
			msTouching = touching;
		}

		static void SendTriggerEnter(GameObject go, Collider2D other)
		{
			foreach(Component c in go.mComponents.ToArray())
				if(c is MonoBehaviour && !c.mDestroyed && go.activeInHierarchy)
					Send(c, GetMessages(c.GetType()).OnTriggerEnter2D, other);
		}

		static void ProcessDestroys()
		{
			while(msToDestroy.Count > 0)
			{
				Object[] list = msToDestroy.ToArray();
				msToDestroy.Clear();
				foreach(Object obj in list)
					DestroyNow(obj);
			}
			Compact();
		}

		internal static void UnloadScene()
		{
			foreach(GameObject go in msObjects.ToArray())
				if(!go.mDestroyed && !go.mDestroying && go.mTransform.mParent == null && !go.mDontDestroyOnLoad)
					DestroyGameObject(go);
			Compact();
		}

		internal static void Reset()
		{
			// every root goes with OnDisable/OnDestroy, so the game's singletons let go of their objects
			foreach(GameObject go in msObjects.ToArray())
				if(!go.mDestroyed && !go.mDestroying && go.mTransform.mParent == null)
					DestroyGameObject(go);
			foreach(GameObject go in msObjects)
				go.mDestroyed = true;
			foreach(Component c in msComponents)
				c.mDestroyed = true;
			foreach(Coroutine co in msCoroutines)
				co.mDone = true;
			msObjects = new List<GameObject>();
			msComponents = new List<Component>();
			msCoroutines = new List<Coroutine>();
			msOperations = new List<AsyncOperation>();
			msToDestroy = new List<Object>();
			msTouching = new HashSet<(Collider2D, Collider2D)>();
			msFrameIndex = 0;
			msEndOfFrameIndex = 0;
		}
	}
}
