// The start: it does the engine's part and no more. It builds a scene, wires the public fields as
// the editor would, and plays frames from typed input, one command a line, printing the state after each.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared by the console loop and the tests: Build lays out a scene's objects and wires the fields
/// an editor would, Run turns one text line into input or a message plus frames, and State prints
/// what can be checked.
/// </summary>
public static class Example
{
	/// <summary>
	/// The scene is the first argument, or "play" when none is given. A failing line (too few
	/// words, a bad number, an object not live) only prints its message, and the state is printed
	/// after every line until input ends.
	/// </summary>
	public static void Main (string[] args)
	{
		var scene = args.Length > 0 ? args[0] : "play";
		if (!new[] { "title", "intro", "play" }.Contains (scene)) {
			Console.WriteLine ("scenes: title, intro, play");
			return;
		}
		Build (scene);
		Console.Write (State ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			try {
				Run (line);
			} catch (Exception e) {
				Console.WriteLine ("error: " + e.Message);
			}
			Console.Write (State ());
		}
	}

	/// <summary>Clears the world, builds the scene of that name and plays its first frame.</summary>
	public static void Build (string scene)
	{
		// Clearing first drops every object, coroutine, clock and held key, so a rebuilt scene
		// starts again at time 0.
		Engine.Clear ();
		SceneManager.LoadScene (scene);
		if (scene == "title") {
			var title = new GameObject ("Title");
			title.AddComponent<AudioSource> ();
			// Each field is set in the same statement that adds its component, so the scripts have
			// it before the first frame runs their Awake and Start.
			title.AddComponent<Scr_Title_Controls> ().anim = title.AddComponent<Animator> ();
			var music = new GameObject ("Music");
			music.AddComponent<AudioSource> ();
			music.AddComponent<Title_Audio1> ();
		}
		if (scene == "intro") {
			var title2 = new GameObject ("Title2");
			title2.AddComponent<AudioSource> ();
			new GameObject ("Child 1").transform.parent = title2.transform;
			new GameObject ("Child 2").transform.parent = title2.transform;
			title2.AddComponent<Scr_Title2_Controls> ().rend = title2.AddComponent<Renderer> ();
		}
		if (scene == "play") {
			var player = new GameObject ("Player") { tag = "Player" };
			player.AddComponent<Rigidbody> ();
			player.AddComponent<AudioSource> ();
			var main = player.AddComponent<Scr_RotateMouse> ();
			main.anim = player.AddComponent<Animator> ();
			main.colzcart = player.AddComponent<Collider> ();
			// Prefab gives objects kept out of the live list, so their scripts run only in copies;
			// components added after it are carried into each copy.
			main.shout = Engine.Prefab ("Shout");
			main.shout.AddComponent<Rigidbody> ();
			main.shout.AddComponent<Scr_Shout> ();
			main.spice = Engine.Prefab ("Spice");
			main.spice.AddComponent<Rigidbody> ();
			main.spice.AddComponent<Scr_Spicer> ();
			main.slide = Engine.Prefab ("Slide");
			main.slide.AddComponent<Scr_Slide> ();
			main.prop = Engine.Prefab ("Prop");
			main.mis = Engine.Prefab ("Mis");
			main.cart = Engine.Prefab ("Cart");
			main.soundfire = Engine.Prefab ("SoundFire");
			main.hitpres = Engine.Prefab ("HitPres");
			main.dead = Engine.Prefab ("Dead");
			main.lives = new GameObject ("Lives");
			main.attackbar = new GameObject ("AttackBar");
			main.camera = new GameObject ("Camera");
			// The Player starts at the origin facing +z, so a cursor at (0, 0, 5) is straight
			// ahead.
			new GameObject ("Realsense Cursor").transform.position = new Vector3 (0, 0, 5);

			var timer = new GameObject ("Timer");
			timer.AddComponent<Text> ();
			timer.AddComponent<AudioSource> ();
			var clock = timer.AddComponent<Scr_Timer> ();
			clock.player = player;
			clock.enemyparent = new GameObject ("Enemies");

			var score = new GameObject ("Score");
			score.AddComponent<Text> ();
			score.AddComponent<AudioSource> ();
			var points = score.AddComponent<Scr_Score> ();
			points.anim = score.AddComponent<Animator> ();
			points.lives = main.lives;
			points.main = player;
			points.timer = timer;
		}
		// One frame runs the new scripts' Awake and Start before the first print, leaving the
		// clock at 0.02 s.
		Engine.Frame ();
	}

	/// <summary>Plays one line: keys to hold for a frame, "wait S", "send OBJECT MESSAGE",
	/// "hit TAG", "leave TAG" or "cursor X Y Z". Each but wait then plays one frame.</summary>
	public static void Run (string line)
	{
		// Repeated spaces make no empty words, and a blank line plays no frame.
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words[0]) {
		case "wait":
			// Outside Update deltaTime is one 0.02 s step, so "wait 0.5" plays 25 frames and "wait
			// 0.58" plays 29.
			for (int i = (int)Math.Round (float.Parse (words[1]) / Time.deltaTime); i > 0; i--)
				Engine.Frame ();
			return;
		case "send":
			Live (words[1]).SendMessage (words[2]);
			break;
		case "hit":
		case "leave":
			var other = Engine.Prefab (words[1]);
			other.tag = words[1];
			// The other side is a template tagged with the word, so it is never live; the Player's
			// OnCollisionEnter or OnCollisionExit receives it inside a Collision.
			Live ("Player").SendMessage (words[0] == "hit" ? "OnCollisionEnter" : "OnCollisionExit", new Collision (other));
			break;
		case "cursor":
			Live ("Realsense Cursor").transform.position = new Vector3 (float.Parse (words[1]), float.Parse (words[2]), float.Parse (words[3]));
			break;
		default:
			// Any other line holds all its words as keys for one frame: "left up" holds both. A
			// key held on two lines in a row is down (GetKeyDown) only on the first.
			Engine.Frame (words);
			return;
		}
		Engine.Frame ();
	}

	static GameObject Live (string name) => GameObject.Find (name) ?? throw new ArgumentException ("no object " + name);

	/// <summary>The active scene and the cursor, then a line for each live object.</summary>
	public static string State ()
	{
		var s = new StringBuilder ($"scene {SceneManager.GetActiveScene ().name}, cursor {(Cursor.visible ? "shown" : "hidden")}\n");
		foreach (var o in Engine.objects) {
			var f = o.transform.forward;
			// Heading is the angle of forward in the x-z plane, in whole degrees from +z toward
			// +x: forward (1, 0, 0) gives 90.
			s.Append ($"  {o.name} [{o.tag}] at {o.transform.position} heading {MathF.Atan2 (f.x, f.z) * 180 / MathF.PI:0}");
			var body = o.GetComponent<Rigidbody> ();
			if (body != null)
				s.Append ($" velocity {body.velocity}");
			// Only nonzero animator floats are listed, so a parameter set back to 0 drops out of
			// the line.
			var anim = o.GetComponent<Animator> ();
			if (anim != null)
				foreach (var p in anim.floats.Where (p => p.Value != 0))
					s.Append ($" {p.Key}={p.Value}");
			var text = o.GetComponent<Text> ();
			if (text != null)
				s.Append (text.enabled ? $" text \"{text.text}\"" : " text hidden");
			var audio = o.GetComponent<AudioSource> ();
			if (audio != null)
				s.Append ($"{(audio.isPlaying ? $" sound played, {audio.time:0.00} s in," : "")} volume {audio.volume:0.00}");
			// The null-conditional comparison holds only where the component exists and is off; a
			// missing one gives null and prints nothing.
			if (o.GetComponent<Renderer> ()?.enabled == false)
				s.Append (" renderer off");
			if (o.GetComponent<Collider> ()?.enabled == false)
				s.Append (" collider off");
			s.Append ('\n');
		}
		return s.ToString ();
	}
}
