/*
 * Lights the first EntryNum toggles of the gauge and turns the rest off, updating whenever
 * EntryNum is set and again on Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TBnxEntryGauge : MonoBehaviour
{
    private uint _entryNum;
    public uint EntryNum
    {
        get { return _entryNum; }
        set
        {
            _entryNum = value;
            updateGauge();
        }
    }

    [SerializeField]
    private List<Toggle> _gaugeList = new List<Toggle>();

    private void updateGauge()
    {
        for (int i = 0; i < _gaugeList.Count; i++)
        {
            Toggle gauge = _gaugeList[i];
            // With EntryNum 2 and five toggles, indices 0 and 1 are on and 2 to 4 are off.
            gauge.isOn = (i < _entryNum);
        }
    }

    private void Start()
    {
        updateGauge();
    }
}
