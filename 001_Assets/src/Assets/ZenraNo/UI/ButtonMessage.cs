/*
 * Turns button input callbacks into a SendMessage call on target, passing methodName and the
 * string methodValue, after playing the click sound chosen by soundType. buttonMessageType picks
 * the trigger: OnPress(true) for Press, OnPress(false) for Unpress, and OnTap or OnClick for Tap.
 * All other calls are ignored.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class ButtonMessage : MonoBehaviour
    {
        public GameObject target;
        public string methodName;
        public string methodValue;
        public ButtonSound soundType;

        private bool soundOnPause = true;

        public bool sound = true;
        public ButtonMessageType buttonMessageType = ButtonMessageType.Tap;

        public void OnPress(bool pressed)
        {
            if (buttonMessageType == ButtonMessageType.Press && pressed)
            {
                TrySendMessage();           
            }
            else if (buttonMessageType == ButtonMessageType.Unpress && !pressed)
            {
                TrySendMessage();  
            }
        }

        public void OnTap()
        {
            if (buttonMessageType == ButtonMessageType.Tap)
            {
                TrySendMessage();  
            }
        }

        void OnMouseButtonDown()
        {
            Debug.Log("AAA");
        }

        public void OnClick()
        {
            OnTap();
        }

        void TrySendMessage()
        {
            PlaySound();

            // The sound plays even when no target is set. DontRequireReceiver keeps a missing
            // method from raising an error.
            if (target)
                target.SendMessage(methodName, methodValue, 
                    SendMessageOptions.DontRequireReceiver);
        }

        void PlaySound()
        {
            // Whether paused or not, a click needs this button's sound flag and the global effects
            // setting from UIManager; while paused, soundOnPause is also required.
            if (Game.instance.isPaused)
            {
                if (soundOnPause && sound && UIManager.instant.sfxEnabled)
                    PlaySoundClick();
            }
            else if (sound && UIManager.instant.sfxEnabled)
                PlaySoundClick();
        }

        void PlaySoundClick() 
        {
            // Each soundType value maps to its own SoundManager click.
            switch (soundType) {
                case ButtonSound.Standard:
                    SoundManager.main.PlayClick();
                    break;
                
                case ButtonSound.Close:
                    SoundManager.main.PlayWindowCrossClick();
                    break;

                case ButtonSound.Tab:
                    SoundManager.main.PlayMarketTabClick();
                    break;

                case ButtonSound.SaveMe:
                    SoundManager.main.PlaySaveMeClick();
                    break;
            }
        }

        public enum ButtonMessageType
        {
            Press,
            Unpress,
            Tap
        }

        public enum ButtonSound
        {
            Standard,
            Close,
            Tab,
            SaveMe
        }
    }
}
