/*
 * Shows a book image while the page is open. On init it saves the cursor lock mode and frees the
 * cursor; on destroy it restores that mode and tells the Book set through SetBook, if there is
 * one, to put itself down. Clicking the bg button or pressing Escape closes the page.
 */
using GameLogic.SceneObject;
using GARMEREL.Frame.Manager.Managers.PageManager;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using UnityEngine;
using UnityEngine.UI;

namespace Pages
{
    public class BookPage : PageScriptBase
    {
        private CursorLockMode originMode;
        private Book book;

        public override void OnInit(PageHandle pageHandle)
         {
             originMode = Cursor.lockState;
             Cursor.lockState = CursorLockMode.None;
             InitView();
         }
         
         public override void OnDestroy()
         {
             Cursor.lockState = originMode;
             book?.PutDown();
         }
         
         private void InitView()
         {
             handle.GetChild<Button>("bg").onClick.AddListener(Close);
         }
         
         public override void OnUpdate()
         {
             if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
             {
                 Close();
             }
         }

         public void SetSprite(Sprite sprite)
         {
             handle.GetChild<Image>("book").sprite = sprite;
         }

         public void SetBook(Book book)
         {
             this.book = book;
         }
    }
}
