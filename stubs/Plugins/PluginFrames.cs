// Stand-in for the native side of the mobile plug-ins: their answers reach the game on a later
// frame, so the stand-ins queue them here and a hidden object delivers them from its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginFrames : MonoBehaviour
{
	struct Pending
	{
		public int frame;
		public Action action;
	}

	static PluginFrames host;
	static List<Pending> queue = new List<Pending>();

	static PluginFrames()
	{
		Engine.Resetting += Reset;
	}

	static void Reset()
	{
		queue.Clear();
		host = null;
	}

	/// <summary>Runs the action on a later frame than this one.</summary>
	public static void Later(Action a)
	{
		Pending p = new Pending();
		p.frame = Time.frameCount;
		p.action = a;
		queue.Add(p);
		Ensure();
	}

	static void Ensure()
	{
		if (host == null)
			host = new GameObject("[Plugins]").AddComponent<PluginFrames>();
	}

	void Update()
	{
		// Queued in frame order, so the due ones lead; those queued now wait for the next frame.
		// An action that throws leaves the rest queued for the next frame.
		while (queue.Count > 0 && queue[0].frame < Time.frameCount)
		{
			Action a = queue[0].action;
			queue.RemoveAt(0);
			a();
		}
	}

	void OnDestroy()
	{
		// A level load destroys every object; answers still on their way need a new host.
		if (host != this)
			return;
		host = null;
		if (queue.Count > 0)
			Ensure();
	}
}
