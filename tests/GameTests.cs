/*
 * Plays each scene through Example's Build and Run and checks what the scripts leave behind:
 * animator floats, tags, texts, sounds, spawned copies, the active scene name and the messages
 * they send. Play adds Inbox to Player, Lives, AttackBar and Enemies, which records those messages
 * in one static list. Every test shares Engine's static world and static fields such as
 * Scr_Score.score and Scr_Timer.time, so tests run one at a time and each begins with Build. Waits
 * count in 0.02 s frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Notes the messages meant for the scripts that are not written (lives, attack bar, enemy parent).</summary>
public class Inbox : MonoBehaviour
{
	public static readonly List<string> got = new List<string> ();
	/// <summary>
	/// CallerMemberName supplies the handler's own name, so entries read as object then message,
	/// such as "AttackBar Fired"; private handlers still receive messages, since the engine's
	/// lookup includes non-public methods.
	/// </summary>
	void Note ([CallerMemberName] string message = "") => got.Add (gameObject.name + " " + message);
	void Fired () => Note ();
	void Reload () => Note ();
	void DecreaseLife () => Note ();
	void IncreaseLife () => Note ();
	void LifeBack () => Note ();
	void DeathClock () => Note ();
}

public class GameTests
{
	static GameObject Find (string name) => GameObject.Find (name);
	static float Par (string parameter, string name = "Player") => Find (name).GetComponent<Animator> ().GetFloat (parameter);
	static string Scene => SceneManager.GetActiveScene ().name;
	static string Shown (string name) => Find (name).GetComponent<Text> ().text;
	static bool Played (string name) => Find (name).GetComponent<AudioSource> ().isPlaying;
	static float PlayedFor (string name) => Find (name).GetComponent<AudioSource> ().time;
	static float Speed => Find ("Player").GetComponent<Rigidbody> ().velocity.magnitude;
	/// <summary>
	/// Degrees from +z toward +x in the x-z plane, as State prints it.
	/// </summary>
	static float Heading => MathF.Atan2 (Find ("Player").transform.forward.x, Find ("Player").transform.forward.z) * 180 / MathF.PI;
	static void Near (Vector3 expected, Vector3 actual) => Assert.True (Vector3.Distance (expected, actual) < 0.01f, actual.ToString ());
	static void Run (params string[] lines) => Array.ForEach (lines, Example.Run);

	static void Play ()
	{
		Example.Build ("play");
		// The list is static and outlives each test, so it is cleared here and only the test's own
		// lines count.
		Inbox.got.Clear ();
		foreach (var name in new[] { "Player", "Lives", "AttackBar", "Enemies" })
			Find (name).AddComponent<Inbox> ();
	}

	[Fact]
	public void TitleButtonStartsTheDreamAndContinueSceneLoadsTheIntro ()
	{
		Example.Build ("title");
		// The key on two lines in a row is down only on the first frame. The sound is expected
		// 0.06 s in: Play is stamped during Update, before that frame's 0.02 s is added, so three
		// frames count.
		Run ("ActB", "ActB", "wait 0.02");
		Assert.Equal (1, Par ("par_dream", "Title"));
		Assert.Equal (0.06f, PlayedFor ("Title"), 3);
		Run ("send Title ContinueScene");
		Assert.Equal ("S-MT_2INTRO", Scene);
	}

	[Fact]
	public void TitleMusicShowsTheCursorAndFadesOnAButton ()
	{
		Example.Build ("title");
		Assert.True (Cursor.visible);
		Run ("space", "wait 0.5");
		Assert.Equal (0.5f, Find ("Music").GetComponent<AudioSource> ().volume, 2);
	}

	[Fact]
	public void SecondTitleButtonClearsItAndLoadsTheCutsceneThreeSecondsLater ()
	{
		Example.Build ("intro");
		Run ("ActY", "ActY");
		Assert.False (Find ("Title2").GetComponent<Renderer> ().enabled);
		// Enumerating a transform lists its children, so the button must detach and remove both;
		// 0.04 s is the two key frames.
		Assert.Empty (Find ("Title2").transform.Cast<Transform> ());
		Assert.DoesNotContain (Engine.objects, o => o.name.StartsWith ("Child"));
		Assert.Equal (0.04f, PlayedFor ("Title2"), 3);
		Run ("wait 2.9");
		Assert.Equal ("intro", Scene);
		Run ("wait 0.1");
		Assert.Equal ("S-MT_2pt5CUTSCENE1", Scene);
	}

	[Fact]
	public void GoOnDoesWhatAButtonDoes ()
	{
		Example.Build ("title");
		Run ("send Title GoOn", "send Music GoOn", "wait 0.5");
		Assert.Equal (1, Par ("par_dream", "Title"));
		Assert.True (Played ("Title"));
		Assert.Equal (0.5f, Find ("Music").GetComponent<AudioSource> ().volume, 1);
		Example.Build ("intro");
		Run ("send Title2 GoOn", "wait 3");
		Assert.False (Find ("Title2").GetComponent<Renderer> ().enabled);
		Assert.Equal ("S-MT_2pt5CUTSCENE1", Scene);
	}

	[Fact]
	public void PlayerTurnsTowardTheCursorYawOnly ()
	{
		Play ();
		// From the origin facing +z, a cursor at (5, 3, 5) lies 45 degrees right and above; after
		// a second the heading should be partway there while forward stays level.
		Run ("cursor 5 3 5", "wait 1");
		Assert.InRange (Heading, 10, 45);
		Assert.Equal (0, Find ("Player").transform.forward.y, 3);
	}

	[Fact]
	public void NoTurnBeyond105DegreesNorWhileSurflockHolds ()
	{
		Play ();
		// Measured from +z, (5, 0, -0.8) is about 99 degrees away, inside 105, so the player
		// turns; (5, 0, -2) is about 112 degrees, so the heading stays 0. Play rebuilds between
		// cases.
		Run ("cursor 5 0 -0.8", "wait 0.1");
		Assert.True (Heading > 0.5f, "about 100 degrees turns");
		Play ();
		Run ("cursor 5 0 -2", "wait 0.1");
		Assert.Equal (0, Heading, 3);
		Play ();
		Run ("left", "cursor 5 0 5", "wait 0.5");
		Assert.Equal (0, Heading, 3);
		Run ("send Player EndAni", "wait 0.5");
		Assert.True (Heading > 1, "EndAni releases surflock");
	}

	[Fact]
	public void PlayerRunsAtMoveSpeedAndTheSurfDashes30StepsAt45 ()
	{
		Play ();
		// The checks bracket each switch to one frame: the key frame plus 29 more leave speed 3,
		// the 31st gives 45, which lasts 30 frames before 3 returns.
		Assert.Equal (3, Speed, 3);
		Run ("2", "wait 0.58");
		Assert.Equal (3, Speed, 3);
		Run ("wait 0.02");
		Assert.Equal (45, Speed, 3);
		Run ("wait 0.58");
		Assert.Equal (45, Speed, 3);
		Run ("wait 0.02");
		Assert.Equal (3, Speed, 3);
	}

	[Theory]
	[InlineData ("up", "par_shout")]
	[InlineData ("2", "par_surf")]
	[InlineData ("THREE", "par_bar")]
	[InlineData ("FOUR", "par_cart")]
	public void EachAttackSetsItsParameterFiresAndReloadsFiveSecondsLater (string key, string parameter)
	{
		Play ();
		Run (key);
		Assert.Equal (1, Par (parameter));
		Assert.Equal ("Rush", Find ("Player").tag);
		Assert.NotNull (Find ("SoundFire"));
		Assert.Equal (new[] { "AttackBar Fired" }, Inbox.got);
		Run ("wait 4.9");
		Assert.DoesNotContain ("AttackBar Reload", Inbox.got);
		Run ("wait 0.1");
		Assert.Contains ("AttackBar Reload", Inbox.got);
		Run ("send Player EndAni");
		// With the cooldown passed and EndAni sent, a 0.01 s frame holding the key must fire
		// again; the frame before held nothing, so the key reads as newly down.
		Engine.Frame (0.01f, key);
		Assert.Equal (2, Inbox.got.Count (m => m == "AttackBar Fired"));
	}

	[Fact]
	public void CartAttackSpawnsACartThatRidesWithThePlayerAndEndAniClearsIt ()
	{
		Play ();
		var player = Find ("Player");
		Run ("down", "wait 0.1");
		Assert.True (player.GetComponent<Collider> ().enabled);
		Assert.Same (player.transform, Find ("Cart").transform.parent);
		Near (new Vector3 (0, -5, 2.15f), Find ("Cart").transform.position - player.transform.position);
		Run ("send Player EndAni");
		Assert.Equal (0, Par ("par_cart"));
		Assert.False (player.GetComponent<Collider> ().enabled);
		Assert.Equal ("Player", player.tag);
	}

	[Fact]
	public void ASecondAttackWaitsForTheCooldownAndForEndAni ()
	{
		Play ();
		// Neither EndAni alone nor the 5 s cooldown alone allows a second attack: after "wait 5"
		// the "1" attack starts, and by "wait 5.1" its cooldown has passed but EndAni has not
		// ended it.
		Run ("1", "send Player EndAni", "2");
		Assert.Equal (0, Par ("par_surf"));
		Run ("wait 5", "1", "wait 5.1", "2");
		Assert.Equal (0, Par ("par_surf"));
		Run ("send Player EndAni", "2");
		Assert.Equal (1, Par ("par_surf"));
	}

	[Fact]
	public void AnimationEventsSpawnTheirPrefabsAtTheirOffsetsAndStepPlaysTheFootstep ()
	{
		Play ();
		var player = Find ("Player");
		// Each row is a message, the template name, and the expected offset ahead (z) and right
		// (x); the player has not turned. Copies keep the template's name, so Find reaches the
		// live copy.
		foreach (var (message, name, ahead, right) in new[] { ("PrefabShout", "Shout", 1f, 0f), ("PrefabProp", "Prop", 12f, -1f),
			("PrefabSpicer", "Spice", 5f, 0f), ("Sliding", "Slide", 1f, 0f), ("Launch", "Mis", 5f, 0f) }) {
			player.SendMessage (message);
			Near (player.transform.position + new Vector3 (right, 0, ahead), Find (name).transform.position);
		}
		player.SendMessage ("Step");
		Assert.True (Played ("Player"));
	}

	[Fact]
	public void EnemyHitTakesALifeBarrierPausesAndDieLoadsTheScore ()
	{
		Play ();
		Run ("hit Enemy");
		Assert.Equal ("Missile", Find ("Player").tag);
		Assert.Equal (1, Par ("par_mis"));
		Assert.NotNull (Find ("HitPres"));
		Run ("hit Enemy");
		Assert.Equal (new[] { "Lives DecreaseLife" }, Inbox.got);
		Run ("hit Barrier");
		Assert.Equal (1, Par ("par_pause"));
		Run ("leave Barrier");
		Assert.Equal (0, Par ("par_pause"));
		Run ("send Player Die");
		Assert.Equal ("S-MT_4SCORE", Scene);
	}

	[Fact]
	public void TheHitThatTakesTheLastLifeIsNotFatalTheNextIsAndLifeBackAddsOne ()
	{
		Play ();
		// Three hits, then LifeBack and a fourth hit, give four DecreaseLife with no death; the
		// fifth hit is the fatal one.
		for (int i = 0; i < 3; i++)
			Run ("hit Enemy", "send Player EndAni");
		Run ("send Player LifeBack", "hit Enemy", "send Player EndAni");
		Assert.Equal (4, Inbox.got.Count (m => m == "Lives DecreaseLife"));
		Run ("hit Enemy");
		Assert.Equal ("Dying", Find ("Player").tag);
		Assert.Equal (1, Par ("par_die"));
		Assert.NotNull (Find ("Dead"));
		Assert.Equal (0, Speed, 3);
		Run ("send Player EndAni");
		Assert.Equal ("S-MT_4SCORE", Scene);
	}

	[Fact]
	public void DeathClockWinsSlowsAndLoadsTheSecondCutsceneFiveSecondsLater ()
	{
		Play ();
		Run ("send Player DeathClock");
		Assert.Equal (1, Par ("par_win"));
		Assert.Equal (1.75f, Speed, 3);
		Run ("wait 4.9");
		Assert.Equal ("play", Scene);
		Run ("wait 0.1");
		Assert.Equal ("S-MT_3pt5CUTSCENE2", Scene);
		Run ("wait 0.02");
		Assert.False (Find ("Score").GetComponent<Text> ().enabled);
		Assert.Null (Find ("Timer"));
	}

	[Fact]
	public void ScoreShowsAwardsWithTheMultiplierAndMultipliesThreeSecondsLater ()
	{
		Play ();
		Run ("send Score SlowlyAdd", "send Score NewScore1");
		Assert.Equal ("420 +  x 0.2", Shown ("Score"));
		Run ("wait 2.9");
		Assert.Equal ("420 +  x 0.2", Shown ("Score"));
		Run ("wait 0.1");
		Assert.Equal ("483", Shown ("Score"));
	}

	[Fact]
	public void AwardsInsideTheWindowOnlyGrowTheMultiplierAndOneMultiplyClosesIt ()
	{
		Play ();
		// NewScore3 and BonusScore arrive inside the window NewScore2 opened, so one multiply at 3
		// s gives 6615; NewScore1 at 3.4 s opens a new window, closed by 6.5 s.
		Run ("send Score NewScore2", "wait 1", "send Score NewScore3", "wait 1", "send Score BonusScore", "wait 1");
		Assert.Equal ("6615", Shown ("Score"));
		Run ("wait 0.4", "send Score NewScore1", "wait 0.6");
		Assert.Equal ("7015 +  x 0.2", Shown ("Score"));
		Run ("wait 2.5");
		Assert.Equal ("8067", Shown ("Score"));
	}

	[Fact]
	public void EachScoreThresholdPaysOnce ()
	{
		Play ();
		// 12500 is the first threshold. Jumping to 1000000 pays the rest at once: eight messages
		// are four IncreaseLife and LifeBack pairs, and 180 = 60 + 4 × 30.
		Scr_Score.score = 12499;
		Run ("wait 0.1");
		Assert.Empty (Inbox.got);
		Scr_Score.score = 12500;
		Run ("wait 0.1");
		Assert.Equal (new[] { "Lives IncreaseLife", "Player LifeBack" }, Inbox.got);
		Assert.True (Played ("Score"));
		Assert.Equal ("TIME 90", Shown ("Timer"));
		Scr_Score.score = 1000000;
		Run ("wait 0.1");
		Assert.Equal (8, Inbox.got.Count);
		Assert.Equal ("TIME 180", Shown ("Timer"));
	}

	[Fact]
	public void ScoreShowsFullSizeOnTheScoreSceneUntilAClickAndLeavesOnTheTitle ()
	{
		Play ();
		Find ("Score").transform.localScale = new Vector3 (2, 2, 2);
		Run ("send Player Die");
		Assert.Equal (1, Find ("Score").transform.localScale.x);
		Assert.False (Find ("Score").GetComponent<Animator> ().enabled);
		Assert.True (Find ("Score").GetComponent<Text> ().enabled);
		Assert.Null (Find ("Timer"));
		Run ("mouse0");
		Assert.Null (Find ("Score"));
		Play ();
		SceneManager.LoadScene ("S-MT_1TITLE");
		Run ("wait 0.02");
		Assert.Null (Find ("Score"));
	}

	[Fact]
	public void TimerShowsTheTimeTockTakesASecondAndIncreaseTimeAddsThirty ()
	{
		Play ();
		Assert.Equal ("TIME 60", Shown ("Timer"));
		Run ("send Timer Tock", "send Timer IncreaseTime");
		Assert.Equal ("TIME 89", Shown ("Timer"));
		Assert.False (Played ("Timer"));
	}

	[Fact]
	public void WarningPlaysFromFiveToZeroAndTheTimeOutGoesOutOnce ()
	{
		Play ();
		var warning = Find ("Timer").GetComponent<AudioSource> ();
		// From 7, the first Tock gives 6 with no sound and the second 5 with the warning; four
		// more reach 1, and the next, 0, plays again. Clearing isPlaying lets each check see a
		// fresh Play.
		Scr_Timer.time = 7;
		Run ("send Timer Tock");
		Assert.False (warning.isPlaying);
		Run ("send Timer Tock");
		Assert.True (warning.isPlaying);
		for (int i = 0; i < 4; i++)
			Run ("send Timer Tock");
		warning.isPlaying = false;
		Run ("send Timer Tock");
		Assert.True (warning.isPlaying, "plays at 0");
		warning.isPlaying = false;
		Run ("send Timer Tock", "send Timer Tock");
		Assert.False (warning.isPlaying);
		Assert.Equal ("AMERICAN HEALTH CARE ACT ©", Shown ("Timer"));
		Assert.Equal (0.45f, Find ("Timer").transform.localScale.x);
		Assert.Equal (new[] { "Player DeathClock", "Enemies DeathClock" }, Inbox.got);
	}

	[Fact]
	public void ProjectilesFlyAndAreDestroyedOnTime ()
	{
		Play ();
		// Sent outside a frame, the copy's scripts start on the next one; the shout flies at 65
		// and is gone between 0.58 and 0.6 s.
		Find ("Player").SendMessage ("PrefabShout");
		Run ("wait 0.58");
		Assert.Equal (65, Find ("Shout").GetComponent<Rigidbody> ().velocity.magnitude, 3);
		Run ("wait 0.02");
		Assert.Null (Find ("Shout"));
		Run ("send Player PrefabSpicer", "wait 0.1");
		Assert.Equal (0, Find ("Spice").GetComponent<Rigidbody> ().velocity.magnitude);
		Run ("send Spice Begin");
		Assert.Equal (55, Find ("Spice").GetComponent<Rigidbody> ().velocity.magnitude, 3);
		Run ("send Spice End", "send Player Sliding", "send Slide End");
		Assert.Null (Find ("Spice"));
		Assert.Null (Find ("Slide"));
	}
}
