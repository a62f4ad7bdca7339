/*
 * Drives the game end to end by feeding text commands to Program.Execute and asserting on
 * substrings of the console output, mostly the report printed by the "state" command. Before each
 * test, the constructor wipes saved progress, empties console input and starts the game. Run
 * captures output for one batch of commands, and InMain first waits past the loading screen. The
 * tests share static state: PlayerPrefs, Console, SingletonManager and the UI culture. That
 * sharing is why test parallelization is disabled for the assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each part of the game driven as the start drives it: the example's scenes and commands on the
/// stand-in engine's frames, from a fresh start with no saved progress.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Ten commands in order: "tap 117" then "wait 2", repeated five times. The tests show that one
	/// such pair clears a stage, so this runs stages 0 to 4 and ends on game over. Take(9) in the
	/// share test stops just before the last wait.
	/// </summary>
	static readonly string[] Round = Enumerable.Repeat(new[]{"tap 117", "wait 2"}, 5).SelectMany(c => c).ToArray();

	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each one.
	/// </summary>
	public GameTests()
	{
		// Starts every test with no best score, play count or owned skins. Tests that need
		// progress write their keys after this.
		PlayerPrefs.DeleteAll();
		// Gives any console prompt end of input, so it does not block. The review test replaces
		// this with "y".
		Console.SetIn(new StringReader(""));
		// Tests call Start again later, without clearing prefs, to act as a restart.
		Program.Start();
	}

	/// <summary>
	/// Output is redirected to a new writer on every call, so the result holds only what these
	/// lines printed. Earlier output is dropped.
	/// </summary>
	static string Run(params string[] _lines)
	{
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		foreach(string line in _lines)
		{
			Program.Execute(line);
		}
		return output.ToString();
	}

	/// <summary>
	/// Two seconds is past the 1.5 second load, so the given lines run in the main scene. With no
	/// lines, it only reaches main.
	/// </summary>
	static string InMain(params string[] _lines)
	{
		return Run(new[]{"wait 2"}.Concat(_lines).ToArray());
	}

	[Fact]
	public void LoadingScreenLoadsMainAfterOneAndAHalfSeconds()
	{
		// Waits add up: still loading after 1 second, in main after 2.
		Assert.Contains("scene: loading", Run("wait 1", "state"));
		Assert.Contains("scene: main", Run("wait 1", "state"));
	}

	[Fact]
	public void LoadFadesThePanelOnceAndLoadsMain()
	{
		// Each load step lowers the panel alpha by 0.1, 0.7 then 0.6. Another 0.2 seconds then
		// reaches main.
		Assert.Contains("loading alpha: 0.7", Run("load", "state"));
		Assert.Contains("loading alpha: 0.6", Run("load", "state"));
		Assert.Contains("scene: main", Run("wait 0.2", "state"));
	}

	[Fact]
	public void RoundStartsAtStageZeroWithOnePiece()
	{
		string state = InMain("state");
		Assert.Contains("stage: 0, crack atlas: crack 0", state);
		Assert.Contains("score: 0", state);
		Assert.Contains("pieces: 1, collider 0", state);
	}

	[Fact]
	public void TapsCrackScoreAndCombo()
	{
		Assert.Contains("score: 21", InMain("tap 5", "state"));
		Assert.Equal("4", Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Single(l => l.name == "combo").text);
		// A tap while paused is ignored, so the score stays at 21. Taps count again only after
		// resume and the end of the countdown.
		Assert.Contains("score: 21", Run("pause", "tap", "state"));
		Assert.Contains("score: 32333", Run("resume", "countend", "tap 112", "state"));
	}

	[Fact]
	public void SecondTapOnACrackedPieceChangesNothing()
	{
		InMain();
		CrackMovement piece = (CrackMovement)Object.FindObjectOfType(typeof(CrackMovement));
		InputManager input = (InputManager)Object.FindObjectOfType(typeof(InputManager));
		input.OnCrack(piece.colliderObj[0]);
		input.OnCrack(piece.colliderObj[0]);
		// The first OnCrack split the piece into four at depth 1. The second call finds it already
		// cracked, so the score stays at 1.
		Assert.Equal(-1, piece.StartCrack());
		Assert.Contains("score: 1,", Run("state"));
		Assert.Equal(4, Object.FindObjectsOfType(typeof(CrackMovement)).Cast<CrackMovement>().Count(p => p.depth == 1));
	}

	[Fact]
	public void StageClearSpeedsTimeThenStartsTheNextStage()
	{
		// Checked 0.1 seconds into the clear, while time still runs at triple speed.
		string clear = InMain("tap 117", "wait 0.1", "state");
		Assert.Contains("audio: sound 16", clear);
		Assert.Contains("time scale: 3", clear);
		string next = Run("wait 2", "state");
		Assert.Contains("stage: 1, crack atlas: crack 1", next);
		Assert.Contains("pieces: 1, collider 1", next);
		Assert.Contains("time scale: 1,", next);
	}

	[Fact]
	public void RoundEndsAfterStageFourOnTheGameOverPanel()
	{
		string state = InMain(Round.Append("state").ToArray());
		Assert.Contains("game over: yes, panel shown", state);
		Assert.Contains("final: 106649", state);
	}

	[Fact]
	public void OnlyTheLastCountdownResumes()
	{
		string paused = InMain("pause", "state");
		Assert.Contains("time scale: 0, countdowns: 0", paused);
		Assert.Contains("music: stopped", paused);
		// Two resumes start two countdowns, and ending the first leaves time stopped. Only the
		// second countdown's end restores time and music.
		Assert.Contains("time scale: 0, countdowns: 1", Run("resume", "pause", "resume", "countend", "state"));
		string resumed = Run("countend", "state");
		Assert.Contains("time scale: 1, countdowns: 0", resumed);
		Assert.Contains("music: playing", resumed);
	}

	[Fact]
	public void ReplayIsRefusedForTwoSecondsOfGameOver()
	{
		InMain(Round);
		// shareclose first dismisses the share dialog raised at game over. A replay one second in
		// is refused, and the next one at two seconds goes through.
		Assert.Contains("stage: 4", Run("shareclose", "wait 1", "replay", "state"));
		string replayed = Run("wait 1", "replay", "state");
		Assert.Contains("stage: 0", replayed);
		Assert.Contains("score: 0", replayed);
	}

	[Fact]
	public void ScoreDigitsAreSizedByLength()
	{
		Assert.Contains("score: 21, size 1", InMain("tap 5", "state"));
		Assert.Contains("score: 32333, size 0.7", Run("tap 112", "state"));
	}

	[Fact]
	public void OnlyANewBestIsStoredAndShared()
	{
		string first = InMain(Round.Append("state").ToArray());
		Assert.Contains("leaderboard: score 106649", first);
		Assert.Contains("audio: sound 0", first);
		Assert.Contains("best: 106649", first);
		// The second round scores the same, so it is no new best: no best sound plays and no share
		// dialog appears.
		string second = Run(new[]{"shareclose", "wait 2", "replay"}.Concat(Round).Append("state").ToArray());
		Assert.Contains("leaderboard: score 106649", second);
		Assert.DoesNotContain("audio: sound 0", second);
		Assert.Contains("share dialog: hidden", second);
	}

	[Fact]
	public void ShareDialogFreezesTimeSharesAndCloses()
	{
		string shown = InMain(Round.Take(9).Concat(new[]{"wait 0.3", "shareclose", "state"}).ToArray());
		Assert.Contains("share dialog: shown, score 106649, atlas: sns 0", shown);
		Assert.Contains("time scale: 0", Run("wait 1", "state"));
		Assert.Contains("[image 600x500]", Run("share"));
		string closed = Run("shareclose", "wait 0.5", "state");
		Assert.Contains("time scale: 1", closed);
		Assert.Contains("share dialog: hidden", closed);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		InMain(Round.Concat(new[]{"sound off", "review"}).ToArray());
		Program.Start();
		string state = InMain("scroll 0.5", "state");
		Assert.Contains("best: 106649", state);
		Assert.Contains("plays: 1", state);
		Assert.Contains("owned 0 1", state);
		Assert.Contains("scroll mark: -300", state);
		Assert.False(PlayerInfo.GetSoundOn());
	}

	[Fact]
	public void FifthPlayPromptsForAReviewAndFiftiethGrantsSkinTwo()
	{
		// Setting the counter to 4 makes this round the fifth play. The "y" input accepts the
		// review prompt. The culture is reset before the asserts so later tests see invariant
		// text.
		PlayerPrefs.SetInt("play_cnt_01", 4);
		Console.SetIn(new StringReader("y"));
		CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
		string fifth = InMain(Round.Append("state").ToArray());
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Assert.Contains("dialog: 게임이", fifth);
		Assert.Contains("open url: market://", fifth);
		Assert.Contains("plays: 5", fifth);
		Assert.Contains("owned 0 1,", fifth);
		// The next round becomes play 50.
		PlayerPrefs.SetInt("play_cnt_01", 49);
		Program.Start();
		Assert.Contains("owned 0 1 2,", InMain(Round.Append("state").ToArray()));
	}

	[Fact]
	public void SkinFollowsOnlyOwnedSkins()
	{
		// Grants skin 1 directly. Skin 2 stays locked, so selecting it keeps skin 1.
		PlayerPrefs.SetInt("skin_have_1", 1);
		Assert.Contains("skin: 1, owned 0 1, atlas: monster 1, map 1, 12 fps", InMain("skin 1", "state"));
		Assert.Contains("skin: 1, owned 0 1, atlas: monster 1, map 1, 12 fps", Run("skin 2", "state"));
		Assert.Contains("skin: 0, owned 0 1, atlas: monster 0, map 0, 6 fps", Run("skin 0", "state"));
	}

	[Fact]
	public void SkinDialogPreviewsGrantsOnReviewAndCloses()
	{
		Assert.Contains("skin dialog: open, selected 0, locked 1 2", InMain("skin", "state"));
		Assert.Contains("skin dialog: open, selected 2, locked 1 2", Run("skin 2", "state"));
		Assert.Contains("skin dialog: closed", Run("skinclose", "wait 0.5", "state"));
		Assert.Contains("skin dialog: open, selected 0, locked 1 2", Run("skin", "state"));
		string reviewed = Run("review", "state");
		Assert.Contains("open url: market://", reviewed);
		Assert.Contains("skin dialog: open, selected 0, locked 2", reviewed);
	}

	[Fact]
	public void LeaderboardOpens()
	{
		Assert.Contains("leaderboard: opened", InMain("leaderboard"));
	}

	[Fact]
	public void ScrollMarkHidesBelowStageThree()
	{
		Assert.Contains("scroll mark: hidden", InMain("scroll 0.5", "state"));
		// Reaching stage 3 makes the scroll mark visible after a restart.
		PlayerPrefs.SetInt("last_stage_03", 3);
		Program.Start();
		Assert.Contains("scroll mark: -300", InMain("scroll 0.5", "state"));
	}

	[Fact]
	public void OnlyAndroidObjectsShow()
	{
		Assert.Contains("os: ANDROID shown, IOS hidden", InMain("state"));
	}

	[Fact]
	public void MusicStartsOnceAndFollowsTheSoundSetting()
	{
		// Clearing the singleton makes the next Start create and play the music. The second Start
		// reuses the same source.
		SingletonManager.Game_BGM = null;
		Program.Start();
		Assert.Contains("audio: play bgm", InMain());
		AudioSource music = SingletonManager.Game_BGM;
		Program.Start();
		Assert.DoesNotContain("audio: play bgm", InMain());
		Assert.Same(music, SingletonManager.Game_BGM);
		Assert.Contains("music: playing, volume 0", Run("sound off", "state"));
	}

	[Fact]
	public void SoundEffectsPlayOnlyWithSoundOn()
	{
		// With sound off, neither the tap nor the clear prints any sound line.
		Assert.DoesNotContain("audio: sound", InMain("sound off", "tap 117", "wait 2"));
		Assert.Contains("audio: sound 15", Run("sound on", "tap 117", "wait 2"));
	}
}
