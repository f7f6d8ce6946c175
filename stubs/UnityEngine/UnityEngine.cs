// Stand-in for the Unity engine: the behaviours, coroutines and frames of the Unity player, as the
// scripts in src/ use them and the start plays them. It is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var behaviour in Player.behaviours)
				if (behaviour is T found)
					return found;
			return null;
		}
	}


	public class MonoBehaviour : Object
	{
		internal bool started;

		public MonoBehaviour()
		{
			Player.behaviours.Add(this);
		}

		// Runs the routine up to its first yield at once.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine(routine);
			Player.coroutines.Add(coroutine);
			coroutine.Resume();
			return coroutine;
		}

		internal void Call(string name)
		{
			GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		}
	}


	public class Coroutine
	{
		readonly IEnumerator routine;
		internal bool ended;

		internal Coroutine(IEnumerator routine)
		{
			this.routine = routine;
		}

		// After null it goes on in the next frame, after a WWW once it is done, after a Coroutine once that has ended.
		internal bool ready => routine.Current is WWW request ? request.isDone : !(routine.Current is Coroutine other) || other.ended;

		// An exception is written to standard error and ends this coroutine alone.
		internal void Resume()
		{
			try
			{
				ended = !routine.MoveNext();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				ended = true;
			}
		}
	}


	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}


	public static class Input
	{
		// The keys that the start holds down.
		public static readonly HashSet<string> held = new HashSet<string>();

		public static bool GetKey(string name) => held.Contains(name);
	}


	public static class Application
	{
		// Set by Quit, where the start sees it.
		public static bool quitRequested;

		public static void Quit()
		{
			quitRequested = true;
		}
	}


	/// <summary>
	/// The player loop that the start drives: not part of Unity's own surface.
	/// </summary>
	public static class Player
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static bool coroutinesRunning => coroutines.Exists(coroutine => !coroutine.ended);

		// A new scene drops the behaviours and coroutines of the last, the held keys and a quit request.
		public static void LoadScene()
		{
			behaviours.Clear();
			coroutines.Clear();
			Input.held.Clear();
			Application.quitRequested = false;
		}

		// One frame: each new behaviour's Start, then every Update, then the coroutines that may go on.
		public static void Frame()
		{
			foreach (var behaviour in behaviours.ToArray())
				if (!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
			foreach (var behaviour in behaviours.ToArray())
				behaviour.Call("Update");
			foreach (var coroutine in coroutines.ToArray())
				if (!coroutine.ended && coroutine.ready)
					coroutine.Resume();
			coroutines.RemoveAll(coroutine => coroutine.ended);
		}
	}
}
