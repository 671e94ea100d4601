/*
 * Animates a platform's tunnel gates. Init stores the platform position, derives a level from its
 * z coordinate, and either shows every gate opened or closes the gates (leaving the first chosen
 * one open below level 2) and gives a second, different gate a smiling face. Update polls the
 * player's estimated arrival time and, once it falls under a level-dependent threshold, plays one
 * close or open animation on the chosen gate. The operating flag makes that trigger fire once per
 * Init.
 */
using UnityEngine;

public class TunnelGatesControler : MonoBehaviour
{
    public Animator[] m_gateAnimators;

    protected Vector3 platformPos;

    private bool opeationMode;

    private bool operating = false;

    private int level;

    private int operatingGateIndex = 0;

    private void Start()
    {
    }

    private void Update()
    {
        var im = (InGameManager.Instance as TomInGameManager);
        var eta = im.GetEstimatedArrivalTimeFromPlayer(platformPos);
        // Level 0 to 3 triggers one second ahead; level 4 and up waits until half a second.
        var etaThreshold = level < 4 ? 1f : 0.5f;
        if (!operating && eta < etaThreshold) {
            operating = true;

            for (int i = 0; i < m_gateAnimators.Length; i++)
            {
                if (operatingGateIndex == i && m_gateAnimators[i] != null)
                {
                    m_gateAnimators[i].Play(opeationMode ? "Door_close" : "Door_open");
                }
            }
        }
    }

    public void Init(Vector3 p)
    {
        platformPos = p;
        // The cast applies to z before the integer division, so z 2500 gives level 2.
        level = (int)p.z / 1000;
        if (opeationMode)
        {
            for (int i = 0; i < m_gateAnimators.Length; i++)
            {
                if (m_gateAnimators[i] != null)
                {
                    m_gateAnimators[i].Play("Door_opened");
                }
            }
            operatingGateIndex = Random.Range(0, m_gateAnimators.Length);
        }
        else
        {
            var occupyAll = level < 2;
            operatingGateIndex = Random.Range(0, m_gateAnimators.Length);
            for (int i = 0; i < m_gateAnimators.Length; i++)
            {
                if (m_gateAnimators[i] != null)
                {
                    m_gateAnimators[i].Play(occupyAll && operatingGateIndex == i ? "Door_opened" : "Door_closed");
                }
            }
            // Adding 1 to Length-1 and wrapping moves to a different gate when there are two or
            // more, e.g. Length 3, index 1, plus 2 gives 0.
            operatingGateIndex = (operatingGateIndex + Random.Range(1, m_gateAnimators.Length)) % m_gateAnimators.Length;
            for (int i = 0; i < m_gateAnimators.Length; i++)
            {
                if (m_gateAnimators[i] != null)
                {
                    m_gateAnimators[i].Play(operatingGateIndex == i ? "SmileFace" : "NormalFace");
                }
            }
        }
        // Rearms the Update trigger for the new placement.
        operating = false;
    }

    private void OnSpawned()
    {
    }
}
