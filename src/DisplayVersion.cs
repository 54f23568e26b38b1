/*
 * Shows the application version, prefixed with "V", in this object's text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DisplayVersion : MonoBehaviour
{
    void Start()
    {
        GetComponent<TextMeshProUGUI>().text = "V" + Application.version;
    }
}
