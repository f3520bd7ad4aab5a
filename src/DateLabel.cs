using UnityEngine;
using UnityEngine.UI;
using System;

public class DateLabel : MonoBehaviour
{
    /// <summary>
    /// Shows the current day of the month as two digits, for example "07".
    /// </summary>
    private void Start()
    {
        var txt = this.GetComponent<Text>();
        txt.text = DateTime.Now.ToString("dd");
    }
}
