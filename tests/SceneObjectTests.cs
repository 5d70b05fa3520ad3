/*
 * Exercises the game's interactable scene objects and a few small tools inside one running game.
 * Each test drives them with scripted input through GameFixture.Run and checks the shared
 * Global.GameInfo flags, HUD text, open pages, audio sources and animator states. The constructor
 * starts the game if needed and resets it, and Dispose resets it again, so every test begins from
 * the state Restore leaves. Objects built through the helpers are recorded in made and destroyed
 * in Dispose. Being in the xUnit "Game" collection keeps these tests from running in parallel with
 * other classes that share the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Controller;
using DefaultNamespace.Controller;
using Example;
using GameLogic;
using GameLogic.Room;
using GameLogic.SceneObject;
using GameLogic.SceneObject.InDraw;
using GARMEREL.Frame.Manager.Managers.PageManager;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The scene objects and small tools, each made in the started game as a scene places it
    /// (inactive, components added, fields set, then active) and driven by the engine's calls.
    /// </summary>
    [Collection("Game")]
    public class SceneObjectTests : IDisposable
    {
        /// <summary>
        /// Every object built through Item, and so through Hidden, Part, Body, Held and Spawn, plus
        /// the loaded scene's camera; Dispose destroys each one.
        /// </summary>
        private readonly List<Object> made = new List<Object>();

        private static GameLogic.Models.GameInfo Info => Global.GameInfo;
        /// <summary>
        /// Re-read on every access, so it always reaches the current player's proxy; tests read
        /// PickedGo and holdPos from it and pick items through it.
        /// </summary>
        private static InteractProxy Proxy => Global.GetController<PlayerController>().GetInteractProxy();
        private static Transform Player => Global.GetController<PlayerController>().player.transform;
        private static MapController Map => Global.GetController<MapController>();

        public SceneObjectTests()
        {
            // The game is started only when it is not already running, so later tests reuse the
            // running game instead of clicking start again.
            if (!Info.isInGame)
            {
                GameFixture.Run("click GameObject.start", "frames 3");
            }
            Restore();
            // Ending tests compare against this title, so any title an earlier test left behind is
            // cleared first.
            GameFixture.Get<TMP_Text>("hud_page", "results.title").text = "";
        }

        public void Dispose()
        {
            // Empties the proxy's hand before the held objects are destroyed along with the rest
            // of made.
            Proxy.UseUp();
            // Object.Destroy is deferred to the end of the frame; the frames run by Restore give
            // the destruction time to happen.
            made.ForEach(Object.Destroy);
            Restore();
        }

        // A fresh game with the start menu closed: flags cleared, the player back at the start in room 0.
        private static void Restore()
        {
            // The start menu may be open again, for example after a test changed isInGame, so it
            // is closed before the game is reset.
            if (GameFixture.OpenPageNames().Contains("start_page"))
            {
                GameFixture.Run("click GameObject.start");
            }
            (Global.Main.Game as Game).Reset();
            // Two frames let the objects react to the reset state before the test continues.
            GameFixture.Run("frames 2");
        }

        /// <summary>
        /// Runs twice: clicking the page background with nextRoom 1, and pressing Escape with
        /// nextRoom -1. Only the first case loads room_1 and raises loopTime from 0 to 1.
        /// </summary>
        [Theory]
        [InlineData("click bg", 1)]
        [InlineData("key Escape", -1)]
        public void BookShowsItsSpriteAndClosingPutsItDown(string close, int nextRoom)
        {
            // A 1x1 sprite that only serves as an identity to compare against the book page's
            // image.
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            var book = Spawn<Book>(b =>
            {
                b.nextRoom = nextRoom;
                b.renderer = Part<SpriteRenderer>();
                b.renderer.sprite = sprite;
                (b.pickAudio, b.putAudio, b.openLightAudio) = (Part<AudioSource>(), Part<AudioSource>(), Part<AudioSource>());
            }, true);
            // Sets a known starting count so the assertion below can expect exactly 0 or 1.
            Info.loopTime = 0;
            GameFixture.Run("key E", "frames 2");
            Assert.Same(sprite, GameFixture.Get<Image>("book_page", "book").sprite);
            Assert.True(Info.isLockPlayer && Info.isReadBook && book.pickAudio.isPlaying);

            GameFixture.Run(close, "frames 2");
            Assert.DoesNotContain("book_page", GameFixture.OpenPageNames());
            Assert.True(book.putAudio.isPlaying);
            Assert.False(Info.isLockPlayer);
            GameFixture.Run("seconds 0.5");
            // The half second gives the room change time to happen before the clone is looked for.
            Assert.Equal(nextRoom == 1, GameObject.Find("room_1(Clone)") != null);
            Assert.Equal(nextRoom == 1 ? 1 : 0, Info.loopTime);
        }

        /// <summary>
        /// Rows: the right digits with a calm NPC, the right digits with an angry one, the digits
        /// reversed, and Escape after two digits. In every row the page closes and the player is
        /// freed. Only the right digits open the box, and only the angry row fires the event,
        /// exactly once.
        /// </summary>
        [Theory]
        [InlineData("1 2 3 4", false, true)]
        [InlineData("1 2 3 4", true, true)]
        [InlineData("4 3 2 1", true, false)]
        [InlineData("1 2 Escape", true, false)]
        public void BoxOpensOnlyForItsPassword(string input, bool angry, bool opens)
        {
            var shown = Hidden("shown");
            var hide = Part<BoxCollider>();
            int events = 0;
            var box = Spawn<Box>(b =>
            {
                b.hideCollider = hide;
                b.passwords = new[] { new Box.Password { password = "1234", show = new[] { shown } } };
                b.onBoxOpenAndBossAngry = new UnityEvent();
                b.onBoxOpenAndBossAngry.AddListener(() => events++);
            }, true, typeof(Animator), typeof(AudioSource));
            Info.isNpcAngry = angry;
            GameFixture.Run("key E", "frames 2");
            Assert.Contains("password_page", GameFixture.OpenPageNames());
            Assert.True(Info.isLockPlayer);

            // Turns each token into a click on a digit button or an Escape press; "1 2 Escape"
            // becomes "click bg.1", "click bg.2", "key Escape", "frames 2".
            GameFixture.Run(input.Split(' ').Select(k => k == "Escape" ? "key Escape" : "click bg." + k).Append("frames 2").ToArray());
            Assert.DoesNotContain("password_page", GameFixture.OpenPageNames());
            Assert.False(Info.isLockPlayer);
            Assert.Equal(opens, shown.activeSelf);
            Assert.Equal(opens, Playing(box, "box_open"));
            // The hide collider stays enabled when the box stays shut and is disabled when it
            // opens.
            Assert.Equal(!opens, hide.enabled);
            Assert.Equal(opens && angry ? 1 : 0, events);
        }

        /// <summary>
        /// Typing 5678 writes that password's show value, 3, as the _SpriteIndex float on the
        /// renderer's second material and activates showGo.
        /// </summary>
        [Fact]
        public void SpriteBoxSetsTheMatchingSprite()
        {
            var shown = Hidden("shown");
            var box = Spawn<SpriteBox>(b =>
            {
                b.renderer = Renderer();
                b.passwords = new[] { new SpriteBox.Password { password = "5678", show = 3, showGo = shown } };
            }, true, typeof(AudioSource));
            GameFixture.Run("key E", "frames 2", "click bg.5", "click bg.6", "click bg.7", "click bg.8", "frames 2");
            Assert.Equal(3, box.renderer.materials[1].GetFloat("_SpriteIndex"));
            Assert.True(shown.activeSelf && !Info.isLockPlayer);
        }

        /// <summary>
        /// The second E press must not fire onDoorOpen again. After opening, the audio source is
        /// taken off the door's hierarchy and the tip text is empty.
        /// </summary>
        [Fact]
        public void DoorOpensOnce()
        {
            int opened = 0;
            var door = Spawn<Door>(d =>
            {
                d.audioSource = Part<AudioSource>();
                d.audioSource.transform.SetParent(d.transform);
                d.onDoorOpen = new UnityEvent();
                d.onDoorOpen.AddListener(() => opened++);
            }, true, typeof(Animator));
            // Before opening, the tip is the localized text for that key.
            Assert.Equal(Global.MultiLanguageManager.GetValue(104), door.TipText);
            GameFixture.Run("key E", "key E");
            Assert.Equal(1, opened);
            Assert.True(Playing(door, "door_open") && door.audioSource.isPlaying);
            Assert.Null(door.audioSource.transform.parent);
            Assert.Equal("", door.TipText);
        }

        /// <summary>
        /// An empty hand and a wrong item (the spoon) both play the lock sound and leave the item
        /// held. The key is consumed on the press that unlocks, and only the following press opens
        /// the door.
        /// </summary>
        [Fact]
        public void LockDoorUnlocksWithItsKeyThenOpens()
        {
            var door = Spawn<LockDoor>(d =>
            {
                d.key = "key";
                d.audioSource = Part<AudioSource>();
                d.unlockAudio = new[] { Part<AudioSource>() };
                d.lockAudios = new[] { Part<AudioSource>() };
            }, true, typeof(Animator));
            GameFixture.Run("key E");
            Assert.True(door.lockAudios[0].isPlaying);
            // Stopped so the next isPlaying check shows whether the second attempt played it
            // again.
            door.lockAudios[0].Stop();
            var spoon = Held("spoon");
            GameFixture.Run("key E");
            Assert.True(door.lockAudios[0].isPlaying);
            Assert.Same(spoon, Proxy.PickedGo);

            var key = Held("key");
            GameFixture.Run("key E");
            // key == null relies on Unity's overloaded equality, which reports a destroyed object
            // as null.
            Assert.True(door.unlockAudio[0].isPlaying && key == null && Proxy.PickedGo == null);
            Assert.False(Playing(door, "door_open"));
            GameFixture.Run("key E");
            Assert.True(Playing(door, "door_open") && door.audioSource.isPlaying);
        }

        [Fact]
        public void OpenDoorAndActiveBossSendsTheBossFromItsSpawn()
        {
            // The boss starts far away at (100, 0, 100) so the check below proves it was moved to
            // the spawn point at (50, 0, 50).
            var boss = Boss(new Vector3(100, 0, 100));
            var spawn = Item("spawn").transform;
            spawn.position = new Vector3(50, 0, 50);
            var show = Hidden("show");
            var door = Spawn<OpenDoorAndActiveBoss>(o =>
            {
                (o.openDoor, o.openDoorAudio, o.warning) = (Part<Animator>(), Part<AudioSource>(), Part<Animator>());
                (o.bossMovement, o.bossAnimator, o.show, o.spawnPos) = (boss, boss.GetComponent<Animator>(), show, spawn);
            }, true);
            GameFixture.Run("key E");
            Assert.Same(Player, boss.target);
            Assert.False(boss.freeze);
            // Unity's Vector3 == compares with a small tolerance, so this checks the boss now
            // stands at the spawn.
            Assert.True(boss.transform.position == spawn.position);
            Assert.True(show.activeSelf && Playing(door.openDoor, "door_open") && Playing(boss, "npc_angry"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DoorTrapOpensWhenThePlayerIsNearOrAfterTheDelay(bool near)
        {
            // Rows: the trap is 1 unit from the player, inside its 3-unit radius, or 20 units
            // away. When near, it opens within two frames; when far, it opens only after its
            // 1-second delay. Both end with the boss angry, unfrozen and chasing the player.
            var boss = Boss(new Vector3(100, 0, 100));
            var trap = Spawn<DoorTrap>(t =>
            {
                t.knockAudio = Part<AudioSource>();
                // Muted at setup, so the far row shows the knock becoming audible after StartTrap,
                // and both rows show it muted again once the door opens.
                t.knockAudio.mute = true;
                (t.openRadius, t.openDelayTime, t.bossMovement, t.openAnim) = (3, 1, boss, Part<Animator>());
                t.transform.position = Player.position + Vector3.right * (near ? 1 : 20);
            });
            trap.StartTrap();
            GameFixture.Run("frames 2");
            Assert.Equal(near, Playing(trap.openAnim, "door_power_open"));
            Assert.Equal(near, trap.knockAudio.mute);
            GameFixture.Run("seconds 1");
            Assert.True(Playing(trap.openAnim, "door_power_open") && trap.knockAudio.mute);
            Assert.True(Playing(boss, "npc_angry") && !boss.freeze && boss.target == Player);
        }

        [Fact]
        public void BossChasesThePlayerAndKillsItOnTouch()
        {
            // The boss starts 4 units from the player.
            var boss = Boss(Player.position + Vector3.right * 4);
            boss.target = Player;
            boss.freeze = false;
            GameFixture.Run("seconds 0.2");
            // After 0.2 s the boss is about 3 units away, so it closed roughly 1 unit, about 5
            // units per second.
            Assert.InRange(Vector3.Distance(boss.transform.position, Player.position), 2.8f, 3.2f);
            Assert.False(Info.isLockPlayer);
            GameFixture.Run("seconds 0.5");
            // On touching, the player is locked and the boss freezes. The ending title stays empty
            // for another half second and shows ending 3 a second later.
            Assert.True(Info.isLockPlayer && boss.freeze);
            GameFixture.Run("seconds 0.5");
            Assert.Equal("", Text("results.title"));
            GameFixture.Run("seconds 1");
            Assert.Equal(Ending(3), Text("results.title"));
        }

        [Fact]
        public void BossTipsAndDiesOnlyWithTheRealKnife()
        {
            var boss = Boss(new Vector3(100, 0, 100));
            // The plain knife must not kill the boss: pressing E logs no errors, shows no tip, and
            // leaves isNpcDie false.
            Held("knife");
            Aim(boss.gameObject);
            // Logs.Errors returns the errors logged while the given action runs.
            Assert.Empty(Logs.Errors(() => GameFixture.Run("key E")));
            Assert.True(Text("tip_text") == "" && !Info.isNpcDie);
            Proxy.UseUp();
            Held("real_knife");
            GameFixture.Run("frames 2");
            // With the real knife held and the boss aimed at, the tip shows the formatted
            // localized text after two frames.
            Assert.Equal(Util.TextUtil.FormatText(Global.MultiLanguageManager.GetValue(109)), Text("tip_text"));
            GameFixture.Run("key E");
            Assert.True(Info.isNpcDie && boss.freeze && Proxy.PickedGo == null && Playing(boss, "npc_die"));
            GameFixture.Run("frames 3");
            // Three frames after death the boss object has been destroyed.
            Assert.True(boss == null);
        }

        /// <summary>
        /// Each token is a language key for the line expected on one E press, and "!" marks a line
        /// typed in red (&lt;#f00&gt;). At loop 0, a press shows nothing. At loop 1, four presses
        /// give keys 40 and 41, then 42 twice. npcTalkTime must equal the number of expected lines.
        /// </summary>
        [Theory]
        [InlineData(0, "")]
        [InlineData(1, "40 41 !42 !42")]
        [InlineData(2, "43 41 !42")]
        public void LobbyNpcTalksByLoopAndTalkCount(int loopTime, string lines)
        {
            Spawn<LobbyNpc>(null, true);
            GameFixture.Run("seconds 3");
            Info.loopTime = loopTime;
            var expected = lines.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // DefaultIfEmpty gives the empty row a single pass with "", so it still presses E once
            // and expects no text.
            foreach (var line in expected.DefaultIfEmpty(""))
            {
                GameFixture.Run("key E", "frames 4");
                var typed = Text("typewriter.text");
                var value = line == "" ? "" : Global.MultiLanguageManager.GetValue(int.Parse(line.TrimStart('!')));
                Assert.Equal(line == "", typed == "");
                Assert.Equal(line.StartsWith("!"), typed.StartsWith("<#f00>"));
                // The typed text, with its red tags stripped, only has to be the start of the full
                // line.
                Assert.StartsWith(typed.Replace("<#f00>", "").Replace("</color>", ""), value);
            }
            Assert.Equal(expected.Length, Info.npcTalkTime);
        }

        /// <summary>
        /// cycles is set to 2 so that dropping to 0 is visible. Handing over the knife angers the
        /// NPC, takes the knife, plays the drawing's reaction and loads room_3.
        /// </summary>
        [Fact]
        public void SpriteBossTakesTheKnifeAndShowsTheKeyAfterItsReaction()
        {
            var key = Hidden("key_collider");
            var drawing = Renderer();
            var boss = Spawn<SpriteBoss>(b =>
            {
                (b.animator, b.animName, b.keyCollider) = (drawing.gameObject.AddComponent<Animator>(), "react", key);
            }, true);
            Info.cycles = 2;
            Held("knife");
            GameFixture.Run("key E");
            Assert.True(Info.isNpcAngry && Proxy.PickedGo == null && Playing(drawing, "react"));
            Assert.Equal(0, Info.cycles);
            Assert.NotNull(GameObject.Find("room_3(Clone)"));
            GameFixture.Run("seconds 8");
            // The key collider is still hidden at 8 s. By 8.3 s it shows, the boss object and the
            // drawing's animator are gone, and sprite index 7 is set.
            Assert.False(key.activeSelf);
            GameFixture.Run("seconds 0.3");
            Assert.True(key.activeSelf && boss == null && drawing.GetComponent<Animator>() == null);
            Assert.Equal(7, drawing.materials[1].GetFloat("_SpriteIndex"));
        }

        /// <summary>
        /// Rows: a calm NPC keeps the door shut and the key held. An angry living NPC gives the
        /// normal material and the boss animation and sends the boss at the player. A dead NPC
        /// gives the clear material and the plain door animation.
        /// </summary>
        [Theory]
        [InlineData(false, false, null)]
        [InlineData(true, false, "draw_open_door_boss")]
        [InlineData(true, true, "draw_open_door")]
        public void SpriteDoorOpensWithTheKeyOnceTheNpcIsAngryOrDead(bool angry, bool dead, string anim)
        {
            var boss = Boss(new Vector3(100, 0, 100));
            var door = Spawn<SpriteDoor>(d =>
            {
                d.anim = Part<Animator>();
                d.bossMovement = boss;
                d.renderer = Renderer();
                (d.locked, d.normal, d.clear) = (d.renderer.materials[1], Mat(), Mat());
            }, true);
            Info.isNpcAngry = angry;
            Info.isNpcDie = dead;
            var key = Held("room3_key");
            GameFixture.Run("frames 1", "key E");
            Assert.Same(anim == null ? door.locked : dead ? door.clear : door.normal, door.renderer.materials[1]);
            Assert.Equal(anim == "draw_open_door", Playing(door.anim, "draw_open_door"));
            Assert.Equal(anim == "draw_open_door_boss", Playing(door.anim, "draw_open_door_boss"));
            Assert.Equal(anim == "draw_open_door_boss", boss.target == Player);
            // The key is consumed only when the door opens.
            Assert.Equal(anim != null, key == null);
        }

        /// <summary>
        /// The hand gets a clone of the drop (NotSame), renamed to the SpriteDrop's own name and
        /// parented to holdPos. The SpriteDrop sets sprite index 5 and destroys itself.
        /// </summary>
        [Fact]
        public void SpriteDropPutsANamedCopyOfItsDropInTheHand()
        {
            var source = Body("drop");
            var drop = Spawn<SpriteDrop>(d => { d.drop = source; d.name = "room3_key"; d.renderer = Renderer(); d.spriteIndex = 5; }, true);
            GameFixture.Run("key E");
            Assert.Equal("room3_key", Proxy.PickedGo.name);
            Assert.NotSame(source, Proxy.PickedGo);
            Assert.Same(Proxy.holdPos, Proxy.PickedGo.transform.parent);
            Assert.Equal(5, drop.renderer.materials[1].GetFloat("_SpriteIndex"));
            Assert.True(drop == null);
        }

        [Fact]
        public void SpriteLightTradesTheHeldObject()
        {
            // An empty hand gets nothing, a stone stays held, and only a held "match" is consumed
            // and replaced by a copy of the drop named "light".
            Spawn<SpriteLight>(l => { l.need = "match"; l.drop = Body("drop"); l.name = "light"; }, true);
            GameFixture.Run("key E");
            Assert.Null(Proxy.PickedGo);
            var stone = Held("stone");
            GameFixture.Run("key E");
            Assert.Same(stone, Proxy.PickedGo);
            var match = Held("match");
            GameFixture.Run("key E");
            Assert.True(match == null);
            Assert.Equal("light", Proxy.PickedGo.name);
        }

        /// <summary>
        /// The object is not aimed, because it reacts to the NPC state each frame rather than to E.
        /// </summary>
        [Fact]
        public void Draw3StateChangeClearsItsDrawingOnceTheNpcIsAngry()
        {
            var normal = Mat();
            var clear = Mat();
            var renderer = Spawn<Draw3StateChange>(d => { d.normal = normal; d.clear = clear; d.GetComponent<MeshRenderer>().materials = new[] { Mat(), normal }; },
                false, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            Assert.Same(normal, renderer.materials[1]);
            Info.isNpcAngry = true;
            GameFixture.Run("frames 1");
            Assert.Same(clear, renderer.materials[1]);
            // After the test puts normal back while the NPC is still angry, another frame leaves
            // it, so the swap to clear does not repeat.
            renderer.materials = new[] { Mat(), normal };
            GameFixture.Run("frames 1");
            Assert.Same(normal, renderer.materials[1]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EnterRoom2ShowsTheRoomForTheNpcState(bool angry)
        {
            // Exactly one of the two room variants ends up active, chosen by isNpcAngry at the
            // time PlayerEnter is called.
            var room = Spawn<EnterRoom2>(r => { r.normal = Item("normal"); r.angry = Item("angry"); });
            Info.isNpcAngry = angry;
            room.PlayerEnter();
            Assert.Equal(!angry, room.normal.activeSelf);
            Assert.Equal(angry, room.angry.activeSelf);
        }

        [Fact]
        public void SpriteOutDoorShowsEndingOne()
        {
            Spawn<SpriteOutDoor>(null, true);
            GameFixture.Run("key E");
            Assert.True(Info.isLockPlayer);
            Assert.Equal(Ending(1), Text("results.title"));
        }

        /// <summary>
        /// After the map is set to end with room nextRoom: cycles 0 with the next room 0 stays 0
        /// with no ending. Cycles 2 with a calm NPC stays 2 and shows ending 2. Cycles 2 with an
        /// angry NPC rises to 3 with no ending. Cycles 3 with an angry NPC stays 3 and shows ending
        /// 2.
        /// </summary>
        [Theory]
        [InlineData(0, false, 0, 0, false)]
        [InlineData(2, false, 1, 2, true)]
        [InlineData(2, true, 1, 3, false)]
        [InlineData(3, true, 1, 3, true)]
        public void RoomCycleCountsDoorsToRoomOneUpToEndingTwo(int cycles, bool angry, int nextRoom, int after, bool ending)
        {
            var cycle = Spawn<RoomCycle>();
            // Inactive rooms are cleared so the appended room is the one OnOpenDoor sees.
            Map.ClearInactiveRooms();
            Map.AppendRoom(nextRoom);
            Info.cycles = cycles;
            Info.isNpcAngry = angry;
            cycle.OnOpenDoor();
            GameFixture.Run("frames 1");
            Assert.Equal(after, Info.cycles);
            Assert.Equal(ending, Info.isLockPlayer);
            Assert.Equal(ending ? Ending(2) : "", Text("results.title"));
        }

        [Fact]
        public void RoomEndShowsEndingFourAfterASecond()
        {
            Spawn<RoomEnd>().OnEnter();
            // At 0.9 s the player is still free; by 1.1 s the player is locked and ending 4 shows.
            GameFixture.Run("seconds 0.9");
            Assert.False(Info.isLockPlayer);
            GameFixture.Run("seconds 0.2");
            Assert.True(Info.isLockPlayer);
            Assert.Equal(Ending(4), Text("results.title"));
        }

        [Fact]
        public void GameStartFiresOnEachStart()
        {
            int starts = 0;
            Info.isInGame = false;
            // isInGame is false when the object starts. Over the frames true, true, false, true,
            // the event fires twice, once on each change from false to true, not on every in-game
            // frame.
            Spawn<GameStart>(g => { g.onGameStart = new UnityEvent(); g.onGameStart.AddListener(() => starts++); });
            foreach (var inGame in new[] { true, true, false, true })
            {
                Info.isInGame = inGame;
                GameFixture.Run("frames 1");
            }
            Assert.Equal(2, starts);
        }

        [Fact]
        public void ReStartRoomClearsTheLoopAndTheBookOnly()
        {
            // Every field is set to a non-default value, so the assertion shows that loopTime and
            // isReadBook are cleared while cycles and isNpcAngry are kept.
            Info.loopTime = 2;
            Info.isReadBook = Info.isNpcAngry = true;
            Info.cycles = 1;
            Spawn<ReStartRoom>().ClearGameInfo();
            Assert.Equal((0, false, 1, true), (Info.loopTime, Info.isReadBook, Info.cycles, Info.isNpcAngry));
        }

        [Fact]
        public void LoadSceneBuildsItAndUIRootStacksTheUICameraAgain()
        {
            var ui = Global.PageManager.UIRoot.uiCamera;
            // Counts occurrences, so a UI camera stacked twice would show as 2 rather than pass.
            int Stacked() => Camera.main.GetUniversalAdditionalCameraData().cameraStack.Count(c => c == ui);
            Assert.Equal(1, Stacked());
            // The UI camera is removed so the check after loading shows it was stacked again,
            // exactly once.
            Camera.main.GetUniversalAdditionalCameraData().cameraStack.Remove(ui);
            GameObject sceneCamera = null;
            // The registered scene builds a MainCamera-tagged camera, which becomes Camera.main
            // after the load.
            SceneManager.RegisterScene("t3_scene", () => (sceneCamera = new GameObject("camera") { tag = "MainCamera" }).AddComponent<Camera>());
            // Kept across the load along with the UI audio and the global volume, so the game
            // still has them afterwards.
            Object.DontDestroyOnLoad(Player);
            Object.DontDestroyOnLoad(Global.UiAudio);
            Object.DontDestroyOnLoad(GameObject.Find("Global Volume"));
            Spawn<LoadScene>().Load("t3_scene");
            // Added to made so Dispose destroys the loaded camera.
            made.Add(sceneCamera);
            Assert.NotNull(sceneCamera);
            Assert.Equal(1, Stacked());
        }

        [Fact]
        public void AudioDebugPlaysOnPAndReplaysInLoop()
        {
            // The source stays silent until P is pressed.
            var source = Spawn<AudioDebug>(a => a.inter = 0.5f, false, typeof(AudioSource)).GetComponent<AudioSource>();
            Assert.False(source.isPlaying);
            GameFixture.Run("key P");
            Assert.True(source.isPlaying);
            source.Stop();
            source.GetComponent<AudioDebug>().loopPlay = true;
            // With loopPlay set, one frame is enough to start playing again.
            GameFixture.Run("frames 1");
            Assert.True(source.isPlaying);
            source.Stop();
            // After being stopped, it stays silent at 0.4 s and plays again by 0.6 s, matching the
            // 0.5 s inter value.
            GameFixture.Run("seconds 0.4");
            Assert.False(source.isPlaying);
            GameFixture.Run("seconds 0.2");
            Assert.True(source.isPlaying);
        }

        /// <summary>
        /// With values 1 and 2, the text reads "1 - 2". With the placeholder dropdown at -1, it
        /// reads the selection error.
        /// </summary>
        [Theory]
        [InlineData(2, "Selected values:\n1 - 2")]
        [InlineData(-1, "Error: Please make a selection")]
        public void DropdownSampleShowsTheSelection(int placeholderValue, string shown)
        {
            var text = Part<TextMeshProUGUI>();
            var sample = Spawn<DropdownSample>(s =>
            {
                // The sample's fields are set by reflection, because Field searches private as
                // well as public instance fields.
                Field(s, "text", text);
                Field(s, "dropdownWithoutPlaceholder", Dropdown(1));
                Field(s, "dropdownWithPlaceholder", Dropdown(placeholderValue));
            });
            sample.OnButtonClick();
            Assert.Equal(shown, text.text);
        }

        /// <summary>
        /// A scene object: built inactive, components added and fields set, then activated for a
        /// frame; with aim, it is then put on the Interact layer in front of the player's camera.
        /// </summary>
        private T Spawn<T>(Action<T> set = null, bool aim = false, params Type[] types) where T : Component
        {
            // Built inactive, so T's Awake and OnEnable do not run until set has filled its fields
            // and the object is activated.
            var go = Hidden(typeof(T).Name);
            // Extra component types are added before T, and aim adds a BoxCollider after them, so
            // T finds them from its first callback.
            foreach (var type in types.Concat(aim ? new[] { typeof(BoxCollider) } : new Type[0]))
            {
                go.AddComponent(type);
            }
            var component = go.AddComponent<T>();
            set?.Invoke(component);
            go.SetActive(true);
            // One frame lets Start run before the test acts.
            GameFixture.Run("frames 1");
            if (aim)
            {
                Aim(go);
            }
            return component;
        }

        private static void Aim(GameObject go)
        {
            // Layer 8 is set directly by number.
            go.layer = 8;
            // Places the object 1.5 units along the interact proxy's forward direction.
            go.transform.position = Proxy.transform.position + Proxy.transform.forward * 1.5f;
        }

        private GameObject Item(string name)
        {
            var go = new GameObject(name);
            made.Add(go);
            return go;
        }

        private GameObject Hidden(string name)
        {
            var go = Item(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Each part lives on its own new object named after the component type, registered for
        /// cleanup through Item.
        /// </summary>
        private T Part<T>() where T : Component => Item(typeof(T).Name).AddComponent<T>();

        /// <summary>
        /// A collider and a rigidbody; Held builds on this, and the drop sources use it too.
        /// </summary>
        private GameObject Body(string name)
        {
            var go = Item(name);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Rigidbody>();
            return go;
        }

        private GameObject Held(string name)
        {
            var go = Body(name);
            // TryPick's result is ignored; tests check Proxy.PickedGo instead.
            Proxy.TryPick(go);
            return go;
        }

        /// <summary>
        /// The boss starts frozen at the given point with a trigger collider, and it is not aimed;
        /// tests unfreeze it or let scene objects do so.
        /// </summary>
        private BossMovement Boss(Vector3 at) => Spawn<BossMovement>(b =>
        {
            b.freeze = true;
            b.transform.position = at;
            b.GetComponent<BoxCollider>().isTrigger = true;
        }, false, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator));

        private MeshRenderer Renderer()
        {
            var renderer = Part<MeshRenderer>();
            // Two materials, since the sprite objects read and write slot 1.
            renderer.materials = new[] { Mat(), Mat() };
            return renderer;
        }

        private TMP_Dropdown Dropdown(int value)
        {
            var dropdown = Part<TMP_Dropdown>();
            dropdown.options = new[] { "a", "b", "c" }.Select(t => new TMP_Dropdown.OptionData(t)).ToList();
            Field(dropdown, "m_Value", value);
            return dropdown;
        }

        /// <summary>
        /// Uses the shader named "t3".
        /// </summary>
        private static Material Mat() => new Material(Shader.Find("t3"));

        private static void Field(object target, string name, object value) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>
        /// Looks at animator layer 0 on the component's own object, so it needs an Animator there.
        /// </summary>
        private static bool Playing(Component c, string state) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

        /// <summary>
        /// Reads a text element of the HUD page by its path.
        /// </summary>
        private static string Text(string path) => GameFixture.Get<TMP_Text>("hud_page", path).text;

        /// <summary>
        /// The ending number is appended to the localized text, so Ending(3) is that text followed
        /// by "3".
        /// </summary>
        private static string Ending(int n) => Global.MultiLanguageManager.GetValue(120) + n;
    }
}
