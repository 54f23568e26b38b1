/*
 * Opens the default mail client, addressed to the serialized address field.
 */
using UnityEngine;

public class Contact : MonoBehaviour {

    [SerializeField]
    string address;

    public void SendMail()
    {
        Application.OpenURL("mailto:" + address);
    }
}
