/*
 * Fades a full-screen GUITexture to clear to reveal the scene, or toward black to cover it. Awake
 * stretches the texture over the whole screen. While sceneStarting is set, each Update eases the
 * colour toward clear. Once it is nearly transparent, it hides the texture, invokes the callback
 * and deactivates its own GameObject.
 */
using System;
using UnityEngine;

namespace RennoTro
{

    public class SceneFadeInOut : MonoBehaviour
    {
        public Action          _callback;

        private GUITexture     _guiTexture;

        public float           fadeSpeed            = 1.5f;

        public bool            sceneStarting;

        private void Awake()
        {
            _guiTexture = transform.GetComponent<GUITexture>();

            _guiTexture.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
        }

        private void Update()
        {
            if (sceneStarting)
            {
                StartScene();
            }
        }

        private void FadeToClear()
        {
            // Lerp closes only the fraction fadeSpeed*deltaTime of the remaining gap, for example
            // 1.5/60 = 0.025 per frame at 60 fps. Alpha therefore only approaches zero, and
            // StartScene needs a threshold to finish.
            _guiTexture.color = Color.Lerp(_guiTexture.color, Color.clear, fadeSpeed * Time.deltaTime);
        }

        private void FadeToBlack()
        {
            _guiTexture.color = Color.Lerp(_guiTexture.color, Color.black, fadeSpeed * Time.deltaTime);
        }

        private void StartScene()
        {
            FadeToClear();

            if (_guiTexture.color.a <= 0.05f)
            {
                _guiTexture.color = Color.clear;
                _guiTexture.enabled = false;
                sceneStarting = false;

                if (_callback != null)
                {
                    _callback();
                }

                gameObject.SetActive(false);
            }
        }

        public void EndScene()
        {
            _guiTexture.enabled = true;
            FadeToBlack();
            if (_guiTexture.color.a >= 0.95f)
            {
            }
        }
    }
}
