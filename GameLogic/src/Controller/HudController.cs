/*
 * Forwards text, dialogue, warning and result requests from game code to the HUD page, which Init
 * opens through the page manager.
 */
using GARMEREL.Frame.Manager.Managers.ControllerManager;
using Pages;

namespace DefaultNamespace.Controller
{
    /// <summary>
    /// HUD 页面的入口; until Init has opened the page, the Show calls do nothing.
    /// </summary>
    public class HudController : ControllerBase
    {
        private HudPage hudPage;

        public void Init()
        {
            // The page arrives in the open callback. If the page stored under that id is not a
            // HudPage, the cast leaves hudPage null.
            Global.PageManager.OpenPage(PageConst.HUD_PAGE, id => hudPage = Global.PageManager.GetPage(id) as HudPage);
        }

        public void ShowTip(string text)
        {
            hudPage?.ShowText(text);
        }

        public void ShowTalk(string text)
        {
            hudPage?.TypewriterText(text);
        }

        public void ShowWarning(string text)
        {
            hudPage?.TypewriterWarning(text);
        }

        public void ShowResult(int resultId)
        {
            hudPage?.ShowResult(resultId);
        }
    }
}
