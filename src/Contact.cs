using UnityEngine;

public class Contact : MonoBehaviour {

    public void SendMail()
    {
    }
}
