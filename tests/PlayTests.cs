/*
 * Plays the started example game end to end through typed commands: keys, clicks, drags, mouse
 * moves, sliders, dropdowns, frames and seconds, each run by the same command reader the example
 * uses. Menu and Play bring the shared game into a known state first, since every test inherits
 * pages, flags and the player from the ones before: Menu makes sure a game was started and the
 * start menu is open, and Play then clicks start to close it. Checks read open page names, page
 * ids, GameInfo flags, the player transform, the HUD and the room chain, and tests that change the
 * language, options or the player set them back.
 */
using System;
using System.IO;
using System.Linq;
using Controller;
using DefaultNamespace.Controller;
using Example;
using GameLogic.SceneObject;
using GARMEREL.Frame.Manager.Managers.PageManager;
using Pages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Start menu, Escape, options, mobile controls, HUD, interaction and rooms, through typed commands.
    /// </summary>
    [Collection("Game")]
    public class PlayTests
    {
        /// <summary>
        /// Found by its tag on each use.
        /// </summary>
        private static Transform Player => GameObject.FindWithTag("Player").transform;
        private static MapController Map => Global.GetController<MapController>();
        private static Game Game => Global.Main.Game as Game;

        private static string Run(params string[] lines) => GameFixture.Run(lines);

        private static string[] Pages() => GameFixture.OpenPageNames();

        /// <summary>
        /// Ids of the loaded pages of a script class, hidden ones included.
        /// </summary>
        private static int[] Ids<T>() => Enumerable.Range(0, 64).Where(i => Global.PageManager.GetPage(i) is T).ToArray();

        private static string Text(int id) => Global.MultiLanguageManager.GetValue(id);

        private static T Get<T>(string page, string path) => GameFixture.Get<T>(page, path);

        /// <summary>
        /// A started game (HUD open) with the start menu open.
        /// </summary>
        private static void Menu()
        {
            // With isOptionPageShow cleared, Escape opens the start menu.
            if (!Pages().Contains("start_page"))
            {
                Global.GameInfo.isOptionPageShow = false;
                Run("key Escape");
            }
            // With no game started or no HUD, the start button starts one and opens the HUD, and
            // Escape brings the menu back.
            if (!Global.GameInfo.isInGame || Ids<HudPage>().Length == 0)
            {
                Global.GameInfo.isInGame = false;
                Run("click GameObject.start", "key Escape");
            }
        }

        /// <summary>
        /// A started game in play: menu closed, player free.
        /// </summary>
        private static void Play()
        {
            Menu();
            Run("click GameObject.start");
        }

        [Fact]
        public void StartOpensTheHudFreesThePlayerAndClosesTheMenuWithTheCursorLocked()
        {
            // The menu as a new game shows it; the HUD a start opened is closed, so this start opens it again.
            Play();
            // Marked as not in game and with the HUD closed, the menu looks as on a fresh launch:
            // start shows entry 11 and restart is hidden.
            Global.GameInfo.isInGame = false;
            Run("key Escape");
            Global.PageManager.ClosePage(Ids<HudPage>()[0]);
            Assert.Equal(Text(11), Get<TMP_Text>("start_page", "GameObject.start.Text").text);
            Assert.False(Get<Button>("start_page", "GameObject.restart").gameObject.activeSelf);
            var cursor = CursorLockMode.None;
            // Added after the start handler, this listener runs after it and sees the cursor lock
            // that handler set.
            Get<Button>("start_page", "GameObject.start").onClick.AddListener(() => cursor = Cursor.lockState);

            Run("click GameObject.start");

            Assert.Equal(CursorLockMode.Locked, cursor);
            Assert.Single(Ids<HudPage>());
            Assert.True(Global.GameInfo.isInGame);
            Assert.False(Global.GameInfo.isLockPlayer);
            Assert.DoesNotContain("start_page", Pages());
        }

        [Fact]
        public void MenuInPlayShowsContinueTheAuthorAndARestartThatResetsTheGame()
        {
            Play();
            Run("key Escape");
            // In play the start button reads entry 15, and the author line is entry 12 filled with
            // the first character's name from the table.
            Assert.Equal(Text(15), Get<TMP_Text>("start_page", "GameObject.start.Text").text);
            Assert.Equal(string.Format(Text(12), Global.ConfigManager.TableConfig.Character[0].name), Get<TMP_Text>("start_page", "author").text);
            var restart = Get<Button>("start_page", "GameObject.restart");
            Assert.True(restart.gameObject.activeSelf);

            var old = Global.GameInfo;
            // Loop count and player position are changed so the restart can be seen to reset them.
            old.loopTime = 2;
            Player.position = new Vector3(3, 1, 3);
            var state = "";
            // Read inside the click, after the restart handler: a new GameInfo, loop 0, one room,
            // the player at (0, 1, 0) and not locked.
            restart.onClick.AddListener(() => state = $"{Global.GameInfo != old} {Global.GameInfo.loopTime} {Map.RoomCount} {Player.position == new Vector3(0, 1, 0)} {Global.GameInfo.isLockPlayer}");
            Run("click GameObject.restart");

            Assert.Equal("True 0 1 True False", state);
            Assert.Equal("room_0(Clone)", Map.GetActiveRoomTransform().name);
            Assert.DoesNotContain("start_page", Pages());
        }

        [Fact]
        public void EscapeInPlayOpensTheStartMenuOnce()
        {
            Play();
            // A second Escape opens no second start page, and the player stays locked while it is
            // open; the click closes it again.
            Run("key Escape", "key Escape");
            Assert.Single(Ids<StartPage>());
            Assert.True(Global.GameInfo.isLockPlayer);
            Run("click GameObject.start");
        }

        [Fact]
        public void OptionsShowTheSavedSensitivitySwitchLanguagesAndSaveOnExit()
        {
            var path = Path.Combine(Application.persistentDataPath, "option.json");
            var saved = File.ReadAllText(path);
            try
            {
                // The written sensitivity 3.5 is read into GameInfo, and the option page's slider
                // shows it.
                File.WriteAllText(path, "{\"mouseSensitivity\":3.5}");
                Global.GameInfo.LoadOption();
                Menu();
                Run("click GameObject.option", "frames 2");
                Assert.Contains("option_page", Pages());
                Assert.Equal(3.5f, Get<Slider>("option_page", "GameObject.mouse_sensity.Slider").value);

                // 2.37 is shown with one decimal as 2.4, while the saved value keeps 2.37, read
                // back below to three places.
                Run("slider GameObject.mouse_sensity.Slider 2.37");
                Assert.Equal("2.4", Get<TMP_Text>("option_page", "GameObject.mouse_sensity.value").text);

                var languages = Get<TMP_Dropdown>("option_page", "GameObject.language.languages");
                Assert.Equal(new[] { "中文", "English" }, languages.options.Select(o => o.text));
                // Choosing index 1 turns the start page behind to English at once and saves
                // language 1 in GameConfig.
                Run("dropdown GameObject.language.languages 1");
                Assert.Equal("Continue", Get<TMP_Text>("start_page", "GameObject.start.Text").text);
                Assert.StartsWith("Author: ", Get<TMP_Text>("start_page", "author").text);
                Assert.Equal(1, Global.ConfigManager.GameConfig.language);

                // Exit closes the options and saves them; a fresh GameInfo reads the file to show
                // it.
                Run("dropdown GameObject.language.languages 0", "click GameObject.exit", "frames 3");
                Assert.DoesNotContain("option_page", Pages());
                var reread = new GameLogic.Models.GameInfo();
                reread.LoadOption();
                Assert.Equal(2.37f, reread.option.mouseSensitivity, 3);
            }
            finally
            {
                // Language, file and loaded options are set back, and start closes the menu.
                Global.MultiLanguageManager.ChangeLanguage(0);
                File.WriteAllText(path, saved);
                Global.GameInfo.LoadOption();
                Run("click GameObject.start");
            }
        }

        [Fact]
        public void MobileDragAndTheMouseMoveAndTurnThePlayer()
        {
            Play();
            var (position, rotation) = (Player.position, Player.rotation);

            // Holding a 10-unit upward drag on the move area moves the player over three frames;
            // after release, three more frames leave it where it stopped.
            Run("press mobile.moverect 0 0", "drag mobile.moverect 0 10", "frames 3");
            var moved = Player.position;
            Assert.True(Vector3.Distance(position, moved) > 0.1f);
            Run("release mobile.moverect 0 10", "frames 3");
            Assert.Equal(moved, Player.position);

            var facing = Player.eulerAngles.y;
            // A sideways drag on the view area turns the player by more than a degree.
            Run("press mobile.viewrect 0 0", "drag mobile.viewrect 20 0", "release mobile.viewrect 20 0");
            Assert.True(Math.Abs(Player.eulerAngles.y - facing) > 1);

            facing = Player.eulerAngles.y;
            Run("mouse 10 0");
            // A mouse move of 10 turns by 10 times the sensitivity; adding 360 before % 360
            // handles the wrap, so 355 to 5 with sensitivity 1 gives (5 - 355 + 360) % 360 = 10.
            Assert.Equal(10 * Global.GameInfo.option.mouseSensitivity, (Player.eulerAngles.y - facing + 360) % 360, 3);
            // Puts the player back where it began.
            Global.GetController<PlayerController>().NormalizePosition(position, rotation);
        }

        [Fact]
        public void TalkAndWarningAreTypedOutWithSoundWhileTheTipHides()
        {
            Play();
            // Paused so the player stays still during the timed frames.
            Global.GetController<PlayerController>().Pause();
            var hud = Global.GetController<HudController>();
            var tip = Get<TMP_Text>("hud_page", "tip_text");
            var typed = Get<TMP_Text>("hud_page", "typewriter.text");
            var audio = Get<AudioSource>("hud_page", "audio");
            hud.ShowTip("tip");
            Assert.Equal("tip", tip.text);
            try
            {
                audio.Stop();
                // After one frame the first character is typed, the tip is hidden and the typing
                // sound plays; after 0.2 s all three show, and 1.1 s later the tip returns with
                // its text.
                hud.ShowTalk("一二三");
                Run("frames 1");
                Assert.Equal("一", typed.text);
                Assert.False(tip.gameObject.activeSelf);
                Assert.True(audio.isPlaying);
                Run("seconds 0.2");
                Assert.Equal("一二三", typed.text);
                Run("seconds 1.1");
                Assert.True(tip.gameObject.activeSelf);
                Assert.Equal("tip", tip.text);

                Global.MultiLanguageManager.ChangeLanguage(1);
                audio.Stop();
                hud.ShowWarning("run away now");
                Run("frames 1");
                // In English the first frame shows the first word with its space, against one
                // character in Chinese, and the red tag is closed around the part typed so far.
                Assert.Equal("<#f00>run </color>", typed.text);
                Assert.True(audio.isPlaying);
                Run("seconds 0.2");
                Assert.Equal("<#f00>run away now</color>", typed.text);
                // Lets the warning end before the language and the player are restored.
                Run("seconds 1.1");
            }
            finally
            {
                Global.MultiLanguageManager.ChangeLanguage(0);
                Global.GetController<PlayerController>().Resume();
            }
        }

        [Fact]
        public void ResultScreenShowsEachEndingAndItsExitRestarts()
        {
            Play();
            var hud = Global.GetController<HudController>();
            // For ending 4 the title is entry 120 with 4 appended, and the content is entry 124.
            hud.ShowResult(4);
            Assert.Equal(Text(120) + 4, Get<TMP_Text>("hud_page", "results.title").text);
            Assert.Equal(Text(124), Get<TMP_Text>("hud_page", "results.content").text);

            var old = Global.GameInfo;
            Global.GetController<PlayerController>().Pause();
            // The result's exit restarts: a new GameInfo, the player free again, and the HUD
            // animator back in the state named New State.
            Run("click results.exit");
            Assert.NotSame(old, Global.GameInfo);
            Assert.False(Global.GameInfo.isLockPlayer);
            Assert.True(Commands.OpenPages().First(p => p.name == "hud_page(Clone)").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("New State"));
        }

        /// <summary>
        /// An object as a scene places it, on the given layer, in front of the player's camera.
        /// </summary>
        private static GameObject Place(int layer, Action<GameObject> add)
        {
            // The interact proxy's transform serves as the camera; the object is set 1.5 units
            // along its forward.
            var camera = Global.GetController<PlayerController>().GetInteractProxy().transform;
            var go = new GameObject("placed");
            go.SetActive(false);
            // The layer is set before activation; the door here goes on layer 8 and the pick-ups
            // on layer 9.
            go.layer = layer;
            go.transform.position = camera.position + camera.forward * 1.5f;
            go.AddComponent<BoxCollider>();
            add(go);
            go.SetActive(true);
            return go;
        }

        [Fact]
        public void AimedObjectsShowTheirTipAndAreInteractedOrPickedUpOneAtATime()
        {
            Play();
            var proxy = Global.GetController<PlayerController>().GetInteractProxy();
            var tip = Get<TMP_Text>("hud_page", "tip_text");
            var door = Place(8, go =>
            {
                go.AddComponent<Animator>();
                var audio = new GameObject("audio");
                audio.transform.SetParent(go.transform);
                go.AddComponent<Door>().audioSource = audio.AddComponent<AudioSource>();
            });
            var doorAudio = door.GetComponent<Door>().audioSource;
            Run("frames 1");
            // The tip is entry 104 with each {!interact} replaced by ●, the same replacement
            // FormatText makes, checked here with two of them.
            Assert.Equal(Text(104).Replace("{!interact}", "●"), tip.text);
            Assert.Equal("● or ●", Util.TextUtil.FormatText("{!interact} or {!interact}"));
            // E opens the aimed door: its animator goes to door_open and its sound plays.
            Run("key E");
            Assert.True(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("door_open"));
            Assert.True(doorAudio.isPlaying);
            Object.Destroy(door);
            Object.Destroy(doorAudio.gameObject);
            Run("frames 1");

            var first = Place(9, go => go.AddComponent<Rigidbody>());
            Run("frames 1");
            Assert.Equal(Text(103).Replace("{!interact}", "●"), tip.text);
            // E picks the object up: it is put under holdPos with its collider off and its
            // rigidbody kinematic.
            Run("key E");
            Assert.Same(proxy.holdPos, first.transform.parent);
            Assert.False(first.GetComponent<Collider>().enabled);
            Assert.True(first.GetComponent<Rigidbody>().isKinematic);

            var second = Place(9, go => go.AddComponent<Rigidbody>());
            // The mobile interact button on a second object swaps them: the second is held, and
            // the first goes back under the active room with its collider and physics on again.
            Run("click mobile.interact");
            Assert.Same(second, proxy.PickedGo);
            Assert.NotNull(first.transform.parent);
            Assert.Same(Map.GetActiveRoomTransform(), first.transform.parent);
            Assert.True(first.GetComponent<Collider>().enabled);
            Assert.False(first.GetComponent<Rigidbody>().isKinematic);

            // UseUp destroys the held object; after a frame it is gone and nothing is held.
            proxy.UseUp();
            Object.Destroy(first);
            Run("frames 1");
            Assert.True(second == null);
            Assert.Null(proxy.PickedGo);
        }

        [Fact]
        public void MovingIntoTheNextRoomsDoorEntersItAndAppendsTheNext()
        {
            // Reset puts the player at its start, in room 0's door.
            Play();
            Game.Reset();
            Run("frames 1");
            var first = Map.GetActiveRoomTransform();
            // The next room is set 10 units along the first room's forward.
            var next = first.position + first.forward * 10;
            Assert.Equal(1, Global.GameInfo.loopTime);

            // One unit above the next room; one frame later the player is snapped onto its
            // position, the old room is gone, and loopTime goes from 1 to 2.
            Player.position = next + Vector3.up;
            Run("frames 1");

            Assert.Equal(next, Map.GetActiveRoomTransform().position);
            Assert.Equal(next, Player.position);
            Assert.True(first == null);
            Assert.Equal((2, 0, 2), (Map.RoomCount, Map.NextRoomId, Global.GameInfo.loopTime));
        }

        /// <summary>
        /// Each row is start room, loopTime, NPC anger, expected next room id and loopTime after:
        /// room 0 at loop 2 appends room 0 and raises the loop to 3, at loop 3 it appends room 4
        /// and keeps 3, and room 4 appends nothing, shown as -1 with one room left.
        /// </summary>
        [Theory]
        [InlineData(0, 2, false, 0, 3)]
        [InlineData(0, 3, false, 4, 3)]
        [InlineData(2, 0, true, 3, 0)]
        [InlineData(2, 0, false, 0, 0)]
        [InlineData(3, 0, false, 1, 0)]
        [InlineData(5, 0, false, 0, 0)]
        [InlineData(4, 0, false, -1, 0)]
        [InlineData(1, 0, false, 2, 0)]
        public void EnteringARoomAppendsTheRoomItsRulesPick(int room, int loopTime, bool angry, int next, int loopAfter)
        {
            Play();
            // The map is emptied and the chosen room appended; placing the player at (0, 1, 0)
            // then enters it on the next frame.
            Map.Clear();
            Run("frames 1");
            Map.AppendRoom(room);
            Global.GameInfo.loopTime = loopTime;
            Global.GameInfo.isNpcAngry = angry;
            Player.position = new Vector3(0, 1, 0);
            Run("frames 1");

            Assert.Equal((next, next < 0 ? 1 : 2, loopAfter), (Map.NextRoomId, Map.RoomCount, Global.GameInfo.loopTime));
            // Reset and a frame put the game back for the next row.
            Game.Reset();
            Run("frames 1");
        }
    }
}
