using UnityEngine;

[RequireComponent(typeof(Destructible))]
public class MineBehaviour : MonoBehaviour
{
    [SerializeField]
    private ButtonBehaviour button;
    private Destructible destructible;
    public float Timer;
    private bool pressed;

    void Awake()
    {
        this.destructible = GetComponent<Destructible>();
        this.button.onPressedEvent += this.OnButtonPressed;
    }

    void OnButtonPressed()
    {
        this.pressed = true;
    }

    void Update()
    {
        // Once pressed, destructible.Broke is called every frame after the countdown; only the first
        // call has effect.
        if (this.pressed && Timer <= 0)
        {
            this.destructible.Broke();
        }else if (this.pressed)
        {
            Timer -= Time.deltaTime;
        }
    }
}
