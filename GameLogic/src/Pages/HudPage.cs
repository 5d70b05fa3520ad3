using System;
using GARMEREL.Frame.Common;
using GARMEREL.Frame.Manager.Managers;
using GARMEREL.Frame.Manager.Managers.PageManager;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pages
{
    public class HudPage : PageScriptBase
    {
        private HudTextProxy hudTextProxy;

        private string bufferText = "";
        private string displayText = "";
        private int type = 0;

        private int index = 0;
        private float lastTime = 0;

        private Image aimPoint;
        private TextMeshProUGUI tip;
        private TextMeshProUGUI talk;
        private TextMeshProUGUI warning;
        private AudioSource audio;
        private LanguageItem[] resultContents;
        
        public override void OnInit(PageHandle pageHandle)
        {
            hudTextProxy = pageHandle.GetChild("typewriter").GetComponent<HudTextProxy>();
            tip = handle.GetChild("tip_text").GetComponent<TextMeshProUGUI>();
            talk = handle.GetChild("typewriter.text").GetComponent<TextMeshProUGUI>();
            warning = handle.GetChild("typewriter.text").GetComponent<TextMeshProUGUI>();
            audio = handle.GetChild<AudioSource>("audio");
            aimPoint = handle.GetChild<Image>("Image");
            
            handle.GetChild<Button>("results.exit").onClick.AddListener(Restart);

            resultContents = new[] { Global.MultiLanguageManager.GetItem(121), Global.MultiLanguageManager.GetItem(122), Global.MultiLanguageManager.GetItem(123), Global.MultiLanguageManager.GetItem(124) };
        }
        
         public void ShowText(string text)
         {
             tip.text = text;
         }

         /// <summary>
         /// 展示一次对话
         /// </summary>
         /// <param name="text">文本</param>
         public void TypewriterText(string text)
         {
             audio.volume = 0.1f;
             ResetTypeWriting();
             bufferText = text;
             warning.text = "";
             type = 0;
         }
          public void TypewriterWarning(string text)
          {
              audio.volume = 0.2f;
              ResetTypeWriting();
              bufferText = text;
              talk.text = "";
              type = 1;
          }
         
         private void ResetTypeWriting()
         {
             index = 0;
             bufferText = "";
             displayText = "";
             talk.text = "";
             warning.text = "";
         }

         public override void OnUpdate()
         {
             CheckAimPoint();
             UpdateTypeWriter();
         }

         /// <summary>
         /// 更新文本打字机
         /// </summary>
         private void UpdateTypeWriter()
         {
             if (bufferText.Length == 0)
             {
                 return;
             }
             
             tip.gameObject.SetActive(false);

             if (index >= bufferText.Length && Time.time > lastTime + hudTextProxy.lineDelay)
             {
                 tip.gameObject.SetActive(true);
                 ResetTypeWriting();
                 return;
             }

             // 避免输出空白行
             if (index < bufferText.Length && bufferText[index] == '\n' && Time.time > lastTime + hudTextProxy.lineDelay)
             {
                 index++;
                 displayText = "";
                 TypeOnce();
                 lastTime = Time.time;
                 return;
             }

             if (index < bufferText.Length && bufferText[index] != '\n' && Time.time > lastTime + hudTextProxy.interval)
             {
                 TypeOnce();
                 lastTime = Time.time;
             }
         }

         private void TypeOnce()
         {
             if (Global.MultiLanguageManager.GetCurrentLanguageName() == "中文")
             {
                 TypeACharacter();
                 return;
             }
             TypeAWord();
         }
         
         private void CheckAimPoint()
         {
             aimPoint.enabled = (Cursor.lockState == CursorLockMode.Locked);
         }
         
         private void TypeACharacter()
         {
             if (index >= bufferText.Length)
             {
                 return;
             }
             
             displayText += bufferText[index++];
             
             if (type == 0)
             {
                 talk.text = displayText;
             }

             if (type == 1)
             {
                 warning.text = "<#f00>" + displayText + "</color>";
             }
             RandomPlayAudio();
         }

         private void TypeAWord()
         {
             if (index >= bufferText.Length)
             {
                 return;
             }
             
             for (int i = index; i < bufferText.Length ; i++)
             {
                 char c = bufferText[index++];
                 displayText += c;
                 if (c == ' ' || c == '\n')
                 {
                     break;
                 }
             }
             
             if (type == 0)
             {
                 talk.text = displayText;
             }

             if (type == 1)
             {
                 warning.text = "<#f00>" + displayText + "</color>";
             }
             
             RandomPlayAudio();
         }

         private void RandomPlayAudio()
         {
             audio.clip = hudTextProxy.clips[UnityEngine.Random.Range(0, hudTextProxy.clips.Length)];
             audio.Play();
         }

         private void Restart()
         {
             (Global.Main.Game as Game)?.Reset();
             handle.Go.GetComponent<Animator>().Play("New State");
#if PLATFORM_WEBGL
            Cursor.lockState = CursorLockMode.None;
#else
             Cursor.lockState = CursorLockMode.Locked;
#endif
         }

         public void ShowResult(int resultId)
         {              
             Cursor.lockState = CursorLockMode.None;

             handle.Go.GetComponent<Animator>().Play("ui_result");
             handle.GetChild<TextMeshProUGUI>("results.title").text = Global.MultiLanguageManager.GetValue(120) + resultId;
             handle.GetChild<TextMeshProUGUI>("results.content").text = resultContents[resultId - 1].value;
         }
    }
}
