/*
 * Start menu that pauses the player and frees the cursor when it opens. GameInfo.isInGame decides
 * the start button's label (language id 15 if a game is running, 11 if not) and whether the
 * restart button is shown. The author line is filled from the name of the first character config
 * entry. Start initializes the HUD only on the first start, marks the game as running and resumes
 * the player; restart resets the game. Both close the page, clear isOptionPageShow and lock the
 * cursor.
 */
using DefaultNamespace.Controller;
using GARMEREL.Frame.Manager.Managers;
using GARMEREL.Frame.Manager.Managers.PageManager;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using UnityEngine;
using UnityEngine.UI;

namespace Pages
{
    public class StartPage : PageScriptBase
    {
        private MultiLanguageBinder binder;
        
        public override void OnInit(PageHandle pageHandle)
        {
            InitView();
            BindClick();
            Global.GetController<Controller.PlayerController>().Pause();
            Cursor.lockState = CursorLockMode.None;
        }
        
        private void InitView()
        {
            binder = handle.Go.GetComponent<MultiLanguageBinder>();
            if (Global.GameInfo.isInGame)
            {
                binder.ChangeLanguageId("start_game", 15);
                handle.GetChild("GameObject.restart").gameObject.SetActive(true);
            }
            else
            {
                binder.ChangeLanguageId("start_game", 11);
                handle.GetChild("GameObject.restart").gameObject.SetActive(false);
            }

            binder.SetFormatParam("author", new [] {Global.ConfigManager.TableConfig.Character[0].name });
            
        }

        private void BindClick()
        {
            handle.GetChild<Button>("GameObject.start").onClick.AddListener(StartGame);
            handle.GetChild<Button>("GameObject.option").onClick.AddListener(Setting);
            handle.GetChild<Button>("GameObject.exit").onClick.AddListener(Exit);
            handle.GetChild<Button>("GameObject.restart").onClick.AddListener(Restart);
        }

        private void PlayAudio()
        {
            Global.UiAudio.Play();
        }

        private void Restart()
        {
            PlayAudio();
            (Global.Main.Game as Game)?.Reset();
            ClosePage();
        }
        
        private void StartGame()
        {
            PlayAudio();
            // isInGame is set only after this check, so HudController.Init runs on the first start
            // and is skipped when play is resumed from a later menu.
            if (!Global.GameInfo.isInGame)
            {
                Global.GetController<HudController>().Init();
            }
            Global.GameInfo.isInGame = true;
            Global.GetController<Controller.PlayerController>().Resume();
            
            ClosePage();
        }
        
        private void Setting()
        {
            PlayAudio();
            Global.GetManager<PageManager>().OpenPage(PageConst.OPTION_PAGE);
        }

        private void ClosePage()
        {
            Close();
            Global.GameInfo.isOptionPageShow = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        private void Exit()
        {
            PlayAudio();
            // Application.Quit is ignored in the Unity editor, so there the page only closes.
            ClosePage();
            Application.Quit();
        }
    }
}
