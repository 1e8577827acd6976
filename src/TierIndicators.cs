/*
 * Builds a row of paired on and off tier dots, one pair per tier from 0 to the last available
 * tier, held in two lists indexed by tier. Init must run first; later calls switch on-dots or trim
 * the row's last pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class TierIndicators : MonoBehaviour {
    private const float distanceBetweenDots = 36f / 1000;

    [SerializeField] private GameObject tierOnPrefab;
    [SerializeField] private GameObject tierOffPrefab;

    private List<GameObject> tierIndicatorsOn;
    private List<GameObject> tierIndicatorsOff;

    public void Init(int lastTierAvailable) {
        // Zero or less builds nothing and leaves both lists null.
        if (lastTierAvailable > 0) {
            InstantitateTierIndicators(lastTierAvailable);
        }
    }

    private void InstantitateTierIndicators(int lastTierAvailable) {
        tierIndicatorsOn = new List<GameObject>();
        tierIndicatorsOff = new List<GameObject>();

        // Inclusive bound: lastTierAvailable 3 makes 4 pairs.
        for (int tierIdx = 0; tierIdx <= lastTierAvailable; tierIdx++) {
            GameObject tierOn = Instantiate(tierOnPrefab);
            GameObject tierOff = Instantiate(tierOffPrefab);

            tierOn.transform.parent = transform.parent;
            tierOff.transform.parent = transform.parent;

            tierOn.transform.position += tierIdx * distanceBetweenDots * Vector3.right;
            // Nudges the on-dot 0.01 toward -Z so it draws over its off-dot.
            tierOn.transform.position -= Vector3.forward * 1f/100;

            tierOff.transform.position += tierIdx * distanceBetweenDots * Vector3.right;

            tierOn.name = "tierOn_0" + tierIdx;
            tierOff.name = "tierOff_0" + tierIdx;

            tierOn.SetActive(tierIdx == 0);

            tierIndicatorsOn.Add(tierOn);
            tierIndicatorsOff.Add(tierOff);
        }

        // Moves this object left by half the row width: lastTierAvailable 4 spans 0.144, so x
        // becomes -0.072.
        transform.position = lastTierAvailable * distanceBetweenDots / 2 * Vector3.left;
    }

    public void UpdateTierIndicators(int previousIdx, int currentIdx) {
        // Only the upper bound is checked; an index at or past Count is skipped.
        if (previousIdx <= tierIndicatorsOn.Count - 1) { 
            tierIndicatorsOn[previousIdx].SetActive(false);
        }
        if (currentIdx <= tierIndicatorsOn.Count - 1) { 
            tierIndicatorsOn[currentIdx].SetActive(true);
        }
    }

    public void RemoveLastTierIndicator() {
        GameObject tierOn = tierIndicatorsOn[tierIndicatorsOn.Count - 1];
        GameObject tierOff = tierIndicatorsOff[tierIndicatorsOff.Count - 1];

        // Both lists shrink together so each tier's pair keeps one index.
        tierIndicatorsOn.RemoveAt(tierIndicatorsOn.Count - 1);
        tierIndicatorsOff.RemoveAt(tierIndicatorsOff.Count - 1);

        Destroy(tierOn);
        Destroy(tierOff);
    }
}
