/*
 * Checks the frame's managers on the one started game: language lookup and binders, the game
 * config file and data table, pages on the UI layers, resource loading and delayed unloading,
 * pooled audio and the retro post-process. EngineLoop.Frame runs one engine frame, and much of the
 * checked work lands only then: page creation, async load callbacks, destroys. As every test
 * shares one Global, tests that change the language, config items, files or the player lock set
 * them back, mostly in finally blocks. Logs.Errors gathers the error messages logged while a step
 * runs, so a test can count them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GARMEREL.Frame.Common.RMTimer;
using GARMEREL.Frame.Config;
using GARMEREL.Frame.Manager.Managers;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;
using GARMEREL.Frame.Manager.Managers.ConfigManager;
using GARMEREL.Frame.Manager.Managers.ResourceManager;
using GARMEREL.Frame.UrpExtension.PostProcess;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    static class Logs
    {
        /// <summary>
        /// Only messages of LogType.Error are gathered; other log types are ignored.
        /// </summary>
        public static List<string> Errors(Action action)
        {
            var errors = new List<string>();
            Application.LogCallback hook = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
            Application.logMessageReceived += hook;
            action();
            Application.logMessageReceived -= hook;
            return errors;
        }
    }

    [Collection("Game")]
    public class LanguageTests
    {
        private static MultiLanguageManager Languages => Global.MultiLanguageManager;

        [Fact]
        public void LanguagesAndEntriesComeFromTheData()
        {
            try
            {
                // Starts from language 0 whatever an earlier test left, since the expected values
                // below are the Chinese ones.
                Languages.ChangeLanguage(0);
                // Names are asked for by index, from 0 up to the count, so this also checks that
                // the count is 2.
                Assert.Equal(new[] { "中文", "English" }, Enumerable.Range(0, Languages.GetLanguageCount()).Select(Languages.GetLanguageName));
                Assert.Equal(("开始游戏", "这里的门不会一直开着。\n找到出口之前，别回头。"), (Languages.GetValue(11), Languages.GetValue(41)));
                Languages.ChangeLanguage(1);
                // Entry 200 holds a texture path rather than text; GetItem gives the whole entry
                // for the current language.
                Assert.Equal(("Start Game", "Textures/flag_en.png"), (Languages.GetValue(11), Languages.GetItem(200).value));
                // Id 999 is missing: GetValue gives an empty string, GetItem gives null, and each
                // logs one error, hence 2.
                Assert.Equal(2, Logs.Errors(() => Assert.Equal(("", null), (Languages.GetValue(999), Languages.GetItem(999)))).Count);
            }
            finally
            {
                // Language 0 is set back for the other tests.
                Languages.ChangeLanguage(0);
            }
        }

        [Fact]
        public void ABadLanguageIndexIsRefused()
        {
            var (before, text) = (Languages.LanguageIndex, Languages.GetValue(11));
            // With two languages, index 2 is out of range: one error is logged and the language
            // and its texts stay as they were.
            Assert.Single(Logs.Errors(() => Languages.ChangeLanguage(2)));
            Assert.Equal((before, text), (Languages.LanguageIndex, Languages.GetValue(11)));
        }

        // Made the way a prefab is: inactive, bindings set, then active.
        private static MultiLanguageBinder Binder(int textId, int spriteId)
        {
            // Inactive until the bindings are added, so that what the binder does on activation
            // sees them all.
            var go = new GameObject("binder");
            go.SetActive(false);
            var binder = go.AddComponent<MultiLanguageBinder>();
            // Entry 12 is a format string; param fills it, giving 作者：Moss, and the index name
            // author lets SetFormatParam replace the param later.
            binder.uguis.Add(new BindItem<TextMeshProUGUI> { target = go.AddComponent<TextMeshProUGUI>(), content = new LanguageContent { id = textId, useIndex = true, index = "author", param = new[] { "Moss" } } });
            // Entry 200 is a texture path, so the image and the sprite renderer get a sprite named
            // after the file, flag_zh or flag_en.
            binder.images.Add(new BindItem<Image> { target = go.AddComponent<Image>(), content = new LanguageContent { id = spriteId } });
            binder.spriteRenders.Add(new BindItem<SpriteRenderer> { target = go.AddComponent<SpriteRenderer>(), content = new LanguageContent { id = spriteId } });
            go.SetActive(true);
            return binder;
        }

        /// <summary>
        /// Null-conditional, so a binding that set no sprite shows as null.
        /// </summary>
        private static (string, string, string) Shown(MultiLanguageBinder b) => (b.uguis[0].target.text, b.images[0].target.sprite?.name, b.spriteRenders[0].target.sprite?.name);

        [Fact]
        public void ABinderRefreshesTextImageAndSprite()
        {
            var binder = Binder(12, 200);
            try
            {
                Assert.Equal(("作者：Moss", "flag_zh", "flag_zh"), Shown(binder));
                // No call on the binder is needed: changing the language refreshes every live
                // binder.
                Languages.ChangeLanguage(1);
                Assert.Equal(("Author: Moss", "flag_en", "flag_en"), Shown(binder));
                // SetFormatParam finds the text binding by its index name and refills it at once.
                binder.SetFormatParam("author", new[] { "Lin" });
                Assert.Equal("Author: Lin", Shown(binder).Item1);
            }
            finally
            {
                Languages.ChangeLanguage(0);
                // Destroy takes effect at the end of a frame, so a frame is run before checking
                // that the binder left Languages.Binders.
                UnityEngine.Object.Destroy(binder.gameObject);
                EngineLoop.Frame();
            }
            Assert.DoesNotContain(binder, Languages.Binders);
        }

        [Fact]
        public void ATextEntryOnAnImageIsRefused()
        {
            MultiLanguageBinder binder = null;
            // Id 11 is text, bound here to an image and a sprite renderer: each wrong binding logs
            // one type error, the text still shows and both sprites stay unset.
            var errors = Logs.Errors(() => binder = Binder(11, 11));
            UnityEngine.Object.Destroy(binder.gameObject);
            EngineLoop.Frame();
            Assert.Equal(2, errors.Count(e => e.Contains("多语言绑定类型错误")));
            Assert.Equal(("开始游戏", null, null), Shown(binder));
        }
    }

    [Collection("Game")]
    public class ConfigTests
    {
        [Fact]
        public void GameConfigIsCreatedOnFirstRunAndReadAfter()
        {
            // The fixture points persistentDataPath at a fresh folder, so this file was written by
            // the game's own start.
            var path = Path.Combine(Application.persistentDataPath, "game_config.json");
            Assert.True(File.Exists(path));
            var saved = File.ReadAllText(path);
            try
            {
                // With the file gone, loading falls back to language 0 and writes the file again.
                File.Delete(path);
                Assert.Equal(0, ConfigManager.LoadGameConfig().language);
                Assert.True(File.Exists(path));
                // A saved config is what the next load returns.
                ConfigManager.SaveGameConfig(new GameConfig { language = 1 });
                Assert.Equal(1, ConfigManager.LoadGameConfig().language);
            }
            finally
            {
                // The first config text is put back for the later tests.
                File.WriteAllText(path, saved);
            }
        }

        [Fact]
        public void TheTableIsReadFromTheBytes()
        {
            // The Character rows come back in the order they were read from the table bytes.
            Assert.Equal(new[] { "Moss", "Lin" }, Global.ConfigManager.TableConfig.Character.Select(c => c.name));
        }
    }

    [Collection("Game")]
    public class PageTests
    {
        private static int Open(PageConst page)
        {
            // The page is only built on a later frame, so one frame is run before the caller looks
            // at the layer.
            var id = Global.PageManager.OpenPage(page);
            EngineLoop.Frame();
            return id;
        }

        private static void Close(int id)
        {
            Global.PageManager.ClosePage(id);
            EngineLoop.Frame();
        }

        /// <summary>
        /// The last child of a layer is the page most recently put on it.
        /// </summary>
        private static GameObject Top(GameObject layer) => layer.transform.GetChild(layer.transform.childCount - 1).gameObject;

        [Fact]
        public void PagesOpenAndCloseOnTheirLayerAndClosedIdsAreReused()
        {
            // Opening these pages changes isLockPlayer, so it is saved here and set back at the
            // end.
            var locked = Global.GameInfo.isLockPlayer;
            var uiRoot = Global.PageManager.UIRoot;
            // Each page paired with the layer its config puts it on.
            var pages = new[] { (PageConst.START_PAGE, uiRoot.normalLayer), (PageConst.MOBILE_PAGE, uiRoot.fixedLayer), (PageConst.BOOK_PAGE, uiRoot.popupLayer) };
            var counts = pages.Select(p => p.Item2.transform.childCount).ToArray();
            var ids = pages.Select(p => Open(p.Item1)).ToArray();
            // Each new page is the top child of its layer, named as the lower-cased page name plus
            // (Clone), and active.
            Assert.All(pages, p => Assert.Equal((p.Item1.ToString().ToLower() + "(Clone)", true), (Top(p.Item2).name, Top(p.Item2).activeSelf)));
            // Closed newest first; after that no id gives a page and every layer has its first
            // child count again.
            Array.ForEach(ids.Reverse().ToArray(), Close);
            Assert.All(ids, id => Assert.Null(Global.PageManager.GetPage(id)));
            Assert.Equal(counts, pages.Select(p => p.Item2.transform.childCount));
            // The next open takes an id that a close freed, as the last assert checks.
            var again = Open(PageConst.BOOK_PAGE);
            Close(again);
            Global.GameInfo.isLockPlayer = locked;
            Assert.Contains(again, ids);
        }

        [Fact]
        public void AnOpaquePageHidesThePagesBelowAndAnimates()
        {
            var popup = Global.PageManager.UIRoot.popupLayer;
            var book = Open(PageConst.BOOK_PAGE);
            var bookGo = Top(popup);
            // The option page goes above the book on the popup layer.
            var option = Open(PageConst.OPTION_PAGE);
            var optionGo = Top(popup);
            var animator = optionGo.GetComponent<Animator>();
            // The enter animation starts as soon as the page is open.
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("ui_enter"));
            // In the frame the option page opens, the book below is still shown; one frame later
            // it is hidden.
            Assert.True(bookGo.activeSelf);
            EngineLoop.Frame();
            Assert.Equal((false, true), (bookGo.activeSelf, optionGo.activeSelf));
            // Closing shows the book again at once while the option page stays active to play
            // ui_exit; it is gone one frame later.
            Close(option);
            Assert.Equal((true, true), (bookGo.activeSelf, optionGo.activeSelf));
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("ui_exit"));
            EngineLoop.Frame();
            // Compared with == because Unity's object equality counts a destroyed object as null
            // while the reference itself is not.
            Assert.True(optionGo == null);
            Assert.Null(Global.PageManager.GetPage(option));
            Close(book);
        }

        [Fact]
        public void ClosingAPageClosesThePagesAboveIt()
        {
            var book = Open(PageConst.BOOK_PAGE);
            var password = Open(PageConst.PASSWORD_PAGE);
            // Closing the book also closes the password page that was opened after it.
            Close(book);
            Assert.Null(Global.PageManager.GetPage(book));
            Assert.Null(Global.PageManager.GetPage(password));
        }

        [Fact]
        public void APageWithNoScriptClassOrPrefabIsRefused()
        {
            // The config item is changed in memory, so the next open uses it; each change is set
            // back in a finally block.
            var item = InitConfig.Config.pageConfig.items.First(i => i.name == PageConst.BOOK_PAGE);
            var className = item.fullClassName;
            var popup = Global.PageManager.UIRoot.popupLayer.transform;
            var count = popup.childCount;
            item.fullClassName = "Pages.NoSuchPage";
            try
            {
                // A script class that cannot be found gives id -1, one error and no new child on
                // the layer.
                Assert.Single(Logs.Errors(() => Assert.Equal(-1, Open(PageConst.BOOK_PAGE))));
                Assert.Equal(count, popup.childCount);
            }
            finally
            {
                item.fullClassName = className;
            }

            var path = item.path;
            // A prefab path with no asset is refused the same way.
            item.path = "Pages/no_such_page.prefab";
            try
            {
                Assert.Single(Logs.Errors(() => Assert.Equal(-1, Open(PageConst.BOOK_PAGE))));
            }
            finally
            {
                item.path = path;
            }
            // Once both are back, the book opens again as one more child on top of the layer.
            var book = Open(PageConst.BOOK_PAGE);
            Assert.Equal((count + 1, "book_page(Clone)"), (popup.childCount, Top(popup.gameObject).name));
            Close(book);
        }
    }

    [Collection("Game")]
    public class ResourceTests
    {
        private static ResourceManager Res => Global.ResourceManager;

        [Fact]
        public void SyncAndAsyncLoadsGiveTheAsset()
        {
            const string SYNC = "Audio/type_1.wav", ASYNC = "Audio/type_2.wav";
            // A sync load returns the asset and keeps it, so GetAsset gives the same object.
            var clip = Res.LoadAsset<AudioClip>(SYNC);
            Assert.Same(clip, Res.GetAsset(SYNC));
            var loaded = new List<UnityEngine.Object>();
            // The callback is not called during LoadAssetAsync; the asset arrives on the next
            // frame.
            Res.LoadAssetAsync(ASYNC, (path, asset) => loaded.Add(asset));
            Assert.Empty(loaded);
            EngineLoop.Frame();
            Assert.Equal("type_2", Assert.Single(loaded).name);
            // A path already loaded is called back at once with the kept asset, without a frame.
            Res.LoadAssetAsync(SYNC, (path, asset) => loaded.Add(asset));
            Assert.Same(clip, loaded[1]);
            // SYNC is unloaded twice, once for each of its two loads.
            Res.UnLoadAssets(new[] { SYNC, SYNC, ASYNC });
        }

        /// <summary>
        /// The game's first batch load, started by a page-load callback while the queues run.
        /// </summary>
        [Fact]
        public void ABatchLoadFinishesEveryHandleOfItsPack()
        {
            var paths = new[] { "Audio/music.wav", "Audio/click.wav" };
            AsyncHandlePack pack = null;
            var locked = Global.GameInfo.isLockPlayer;
            Assert.Empty(Logs.Errors(() =>
            {
                // The batch is started from the page's load callback, while the frame's queues are
                // running; three frames let both the page and the batch finish without errors.
                var id = Global.PageManager.OpenPage(PageConst.BOOK_PAGE, _ => pack = Res.LoadAssetsAsync(paths));
                EngineLoop.RunFrames(3);
                Global.PageManager.ClosePage(id);
                EngineLoop.Frame();
            }));
            Global.GameInfo.isLockPlayer = locked;
            // Every handle of the pack is finished and each asset can be got by its path.
            Assert.All(pack.SourceHandles, h => Assert.Equal(AsyncHandleState.FINISH, h.State));
            Assert.All(paths, p => Assert.NotNull(Res.GetAsset(p)));
            Res.UnLoadAssets(pack);
        }

        /// <summary>
        /// Runs frames for that long in real time: the timer's second channels count real time.
        /// </summary>
        private static void RealSeconds(double seconds)
        {
            // DateTime.Now is wall-clock time; the 20 ms sleep between frames lets real time pass
            // while frames run.
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                EngineLoop.Frame();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void UnloadedAssetsAreRecycledAfterTheDelayUnlessReferenced()
        {
            const string PATH = "Pages/book_page.prefab", KEPT = "Pages/password_page.prefab";
            var delay = InitConfig.Config.delayTimeOfUnloadResource;
            EngineLoop.Frame();
            Res.LoadAsset<GameObject>(PATH);
            // Unloading starts the recycle delay; KEPT is loaded again after its unload, so it
            // must outlast the delay.
            Res.UnloadAsset(PATH);
            Res.LoadAsset<GameObject>(KEPT);
            Res.UnloadAsset(KEPT);
            Res.LoadAsset<GameObject>(KEPT);
            // PATH is checked 1.5 s before the delay ends, still loaded, and 1.5 s after it ends,
            // recycled.
            RealSeconds(delay - 1.5);
            Assert.NotNull(Res.GetAsset(PATH));
            RealSeconds(3);
            Assert.Null(Res.GetAsset(PATH));
            Assert.NotNull(Res.GetAsset(KEPT));
            Res.UnloadAsset(KEPT);
        }

        [Fact]
        public void StaticAssetsLoadAndUnload()
        {
            var paths = new[] { "Pages/hud_page.prefab", "Pages/mobile_page.prefab" };
            var done = 0;
            // The callback is not called at once; after one frame it has run once and the assets
            // are loaded.
            Res.LoadStaticAssets(paths, () => done++);
            Assert.Equal(0, done);
            EngineLoop.Frame();
            Assert.Equal(1, done);
            Assert.Equal("hud_page", Res.GetAsset(paths[0]).name);
            // Unloading a static asset removes it at once, with no delay.
            Array.ForEach(paths, Res.UnloadStaticAsset);
            Assert.Null(Res.GetAsset(paths[0]));
        }
    }

    [Collection("Game")]
    public class AudioTests
    {
        // Find gives one at a time, so each found one is renamed till none is left.
        private static List<GameObject> FindAll(string name)
        {
            var found = new List<GameObject>();
            // Renaming a found object with a trailing # hides it from the next Find; the names are
            // put back afterwards.
            for (var go = GameObject.Find(name); go != null; go = GameObject.Find(name))
            {
                found.Add(go);
                go.name = name + "#";
            }
            found.ForEach(go => go.name = name);
            return found;
        }

        [Fact]
        public void BackgroundMusicHasOneSource()
        {
            Global.AudioManager.PlayBackgroundMusic("Audio/bgm.prefab");
            // Played twice, the music still has a single object named bgm.
            Global.AudioManager.PlayBackgroundMusic("Audio/bgm.prefab");
            var bgm = Assert.Single(FindAll("bgm")).GetComponent<AudioSource>();
            // It plays the looping clip named music.
            Assert.Equal((true, true, "music"), (bgm.isPlaying, bgm.loop, bgm.clip.name));
            // Destroyed so that later searches for bgm do not find it.
            UnityEngine.Object.Destroy(bgm.gameObject);
            EngineLoop.Frame();
        }

        [Fact]
        public void EffectsArePooledUpToMaxAfxCount()
        {
            var max = InitConfig.Config.maxAfxCount;
            // max + 2 effects at x = 0 to max + 1 leave only max sources, all playing, one of them
            // at x = max + 1, the last position; with max 4, six plays leave four sources, one at
            // x = 5.
            for (int i = 0; i < max + 2; i++)
            {
                Global.AudioManager.PlayAudio("Audio/afx.prefab", new Vector3(i, 0, 0));
            }
            var sources = FindAll("afx").Select(go => go.GetComponent<AudioSource>()).ToList();
            Assert.Equal(max, sources.Count);
            Assert.All(sources, s => Assert.True(s.isPlaying));
            Assert.Contains(sources, s => s.transform.position.x == max + 1);
        }
    }

    [Collection("Game")]
    public class RetroPostProcessTests
    {
        /// <summary>
        /// Each frame renders the main camera through the renderer asset's feature, which runs the
        /// main scene's global volume: the material is made once and gets the volume's values.
        /// </summary>
        [Fact]
        public void EachFrameRunsTheScenesRetroPostProcess()
        {
            // The scene's global volume profile holds a single component, the RetroPostProcess.
            var retro = Assert.IsType<RetroPostProcess>(Assert.Single(GameObject.Find("Global Volume").GetComponent<Volume>().profile.components));
            // Runs a frame and returns the material of that frame's one blit that has a material.
            Material Ran()
            {
                EngineLoop.Frame();
                return UniversalRenderPipeline.lastFrame.blits.SingleOrDefault(b => b.material != null).material;
            }

            // The show command prints the effect's parameters: these are its start values, with no
            // shader keywords.
            Assert.Contains("Retro Post Process (_BlackMinThreshold 0, _ColorOffsetThreshold 1, _ColorOffsetPixel 1, _DownSample 0.5, _LevelCount 16; keywords: none)", GameFixture.Run("frames 1", "show"));
            var material = Ran();
            try
            {
                (retro.isPixel.value, retro.useColorLevel.value) = (true, true);
                // The same material is used again after the toggles change, and its keywords
                // follow them: isPixel gives _PIXEL, useColorLevel gives _COLOR_LEVEL.
                Assert.Same(material, Ran());
                Assert.Equal(new[] { "_PIXEL", "_COLOR_LEVEL" }, material.shaderKeywords);
                retro.intensity.value = 0;
                // At intensity 0 the frame has no blit with a material.
                Assert.Null(Ran());
            }
            finally
            {
                (retro.isPixel.value, retro.useColorLevel.value, retro.intensity.value) = (false, false, 1);
            }

            // Disposing the renderer feature destroys its material; the next frame makes a new
            // one, and the old one compares equal to null.
            Resources.Load<ScriptableRendererData>("universal_renderer").rendererFeatures[0].Dispose();
            Assert.NotSame(material, Ran());
            Assert.True(material == null);
        }
    }
}
