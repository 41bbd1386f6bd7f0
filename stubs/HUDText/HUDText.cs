// Stand-in for HUD Text's HUDText: floating texts (damage, rewards) kept for a while so a host can show them.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public class Entry
    {
        public string text;
        public Color color;
        public bool isCoin;
        public bool isGem;
        public float timeLeft;
    }

    public UIFollowTarget followTargetScript;
    public UISlider healthBarSlider;
    public GameObject healthBarObj;
    public List<Entry> entries = new List<Entry>();

    public void Add(object obj, Color c, float stayDuration, bool isCoin = false, bool isGem = false, int sizeMultiplier = 1)
    {
        entries.Add(new Entry { text = obj.ToString(), color = c, isCoin = isCoin, isGem = isGem, timeLeft = stayDuration });
    }

    void Update()
    {
        foreach (Entry entry in entries)
            entry.timeLeft -= Time.deltaTime;
        entries.RemoveAll(entry => entry.timeLeft <= 0);
    }
}
