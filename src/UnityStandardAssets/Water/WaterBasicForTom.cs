/*
 * Scrolls the wave offset of each shared material on the attached renderer every frame, in edit
 * mode as well.
 */
using UnityEngine;


namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    public class WaterBasicForTom : MonoBehaviour
    {
        // Update is called once per frame
        private void Update()
        {
            var ren = GetComponent<Renderer> ();
            if (!ren) {
                return;
            }
            for (var i = 0; i < ren.sharedMaterials.Length; i++) {
                var mat = ren.sharedMaterials [i];
                if (!mat) {
                    continue;
                }
                var waveSpeed = mat.GetVector ("WaveSpeed");
                var waveScale = mat.GetFloat ("_WaveScale");
                var t = Time.time / 20.0;
                // Time 40, speed 2 and scale 0.5 give 2*2*0.5 = 2, which Repeat wraps to 0.
                var offset = waveSpeed * (float)t * waveScale;
                var waterOffset = new Vector4 (Mathf.Repeat (offset.x, 1), Mathf.Repeat (offset.y, 1), Mathf.Repeat (offset.z, 1), Mathf.Repeat (offset.w, 1));
                mat.SetVector ("_WaveOffset", waterOffset);
            }
        }
    }
}
