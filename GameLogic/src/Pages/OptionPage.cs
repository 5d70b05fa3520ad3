/*
 * Options page that edits mouse sensitivity and language. The slider starts at the saved
 * sensitivity. Each update copies the slider value into a field and shows it with one decimal
 * place. Only closing through the exit button writes that field back and saves the options.
 * Language changes take effect at once through the dropdown's listener.
 */
using GARMEREL.Frame.Manager.Managers;
using GARMEREL.Frame.Manager.Managers.PageManager;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pages
{
    public class OptionPage : PageScriptBase
    {
        private Slider sensitivitySlider;
        private TMP_Dropdown dropdown;
        private float sensitivity;
        

        public override void OnInit(PageHandle pageHandle)
        {
            InitView();
            BindClick();
        }

        private void BindClick()
        {
            handle.GetChild<Button>("GameObject.exit").onClick.AddListener(Back);
        }
        
        private void InitView()
        {
            sensitivitySlider = handle.GetChild<Slider>("GameObject.mouse_sensity.Slider");
            sensitivitySlider.value = Global.GameInfo.option.mouseSensitivity;

            dropdown = handle.GetChild<TMP_Dropdown>("GameObject.language.languages");

            var multiLanguageManager = Global.MultiLanguageManager;
            var count = multiLanguageManager.GetLanguageCount();
            for (int i = 0; i < count; i++)
            {
                // Options are added in index order 0 to count-1, and the dropdown value passed to
                // OnChangeLanguage is used directly as the language index.
                dropdown.options.Add(new TMP_Dropdown.OptionData(multiLanguageManager.GetLanguageName(i)));
            }

            dropdown.onValueChanged.AddListener(OnChangeLanguage);
            
            // This is set after the listener is attached, so if the saved index differs from the
            // dropdown's current value, ChangeLanguage is called with it once.
            dropdown.value = Global.MultiLanguageManager.LanguageIndex;
        }

        public override void OnUpdate()
        {
            handle.GetChild<TextMeshProUGUI>("GameObject.mouse_sensity.value").text = $"{sensitivitySlider.value:N1}";
            sensitivity = sensitivitySlider.value;
        }

        private void Back()
        {
            Global.UiAudio.Play();
            
            Global.GameInfo.option.mouseSensitivity = sensitivity;
            Global.GameInfo.SaveOption();
            Close();
        }

        private void OnChangeLanguage(int index)
        {
            Global.MultiLanguageManager.ChangeLanguage(index);
        }
    }
}
