/*
 * Code entry page: buttons bg.1 to bg.9 append their digit to the result text. Once that text is
 * four characters long, or when Escape is pressed, the page closes and passes the text so far to
 * the callback set with SetCallback. The cursor lock mode is saved and the cursor freed on init,
 * and the saved mode is restored on destroy.
 */
using System;
using GARMEREL.Frame.Manager.Managers.PageManager;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using TMPro;
using UnityEngine;

namespace Pages
{
    public class PassWordPage : PageScriptBase
    {
        private TextMeshProUGUI resultText;
        private Action<string> resultCallback;
        private CursorLockMode originMode;
        
        public override void OnInit(PageHandle pageHandle)
        {
            originMode = Cursor.lockState;
            Cursor.lockState = CursorLockMode.None;
            InitView();
            BindClick();
        }
        
        public override void OnDestroy()
        {
            Cursor.lockState = originMode;
        }

        public void SetCallback(Action<string> callback)
        {
            resultCallback = callback;
        }

        private void InitView()
        {
            resultText = handle.GetChild<TextMeshProUGUI>("result");
        }

        private void BindClick()
        {
            for (int i = 1; i <= 9; i++)
            {
                // Copying the loop variable gives each listener its own digit; capturing i
                // directly would make every button append 10, the value i holds after the loop.
                int digit = i;
                handle.GetChild<UnityEngine.UI.Button>("bg." + i).onClick.AddListener(
                    delegate
                    {
                        resultText.text += digit;
                    });
            }
        }
        
        public override void OnUpdate()
        {
            if (resultText.text.Length == 4)
            {
                Close();
                resultCallback?.Invoke(resultText.text);
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
                resultCallback?.Invoke(resultText.text);
            }
        }
    }
}
