using System;
using UnityEngine;
using UnityEngine.UI;

public class ClockController : MonoBehaviour
{
    [SerializeField] private Text clockText;
    void Awake()
    {
        Application.targetFrameRate = 1;
    }

    /// <summary>
    /// Shows local time on a 12-hour clock with no AM/PM marker, so 14:05:09 shows as 02:05:09.
    /// </summary>
    void Update()
    {
         //this updates the display to show the current time 
         clockText.text = DateTime.UtcNow.ToLocalTime().ToString("hh:mm:ss");
    }

}
