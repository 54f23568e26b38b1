/*
 * Shows one-time messages in list order; each is shown once and then remembered through its
 * PlayerPrefs key. When none are left, the panel turns itself off, and OnDisable brings back the
 * start and mail panels that Start hid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfosPanel : MonoBehaviour
{

    public GameObject startPanel;
    public GameObject mailPanel;
    public List<Message> messages;
    public Text text;

    // Use this for initialization
    void Start()
    {
        startPanel.SetActive(false);
        mailPanel.SetActive(false);
        Next();

    }

    public void Next()
    {
        foreach (Message m in messages)
        {
            if (!PlayerPrefs.HasKey(m.key))
            {
                ShowMessage(m);
                return;
            }
        }
        this.gameObject.SetActive(false);
    }

    private void ShowMessage(Message m)
    {
        // Only the presence of the key matters. A literal backslash-n in the text becomes a line
        // break.
        PlayerPrefs.SetInt(m.key, 0);
        text.text = m.message.Replace("\\n", "\n");
    }

    private void OnDisable()
    {
        startPanel.SetActive(true);
        mailPanel.SetActive(true);
    }

    [System.Serializable]
    public class Message
    {
        public string key;
        public string message;
    }
}
