/// <summary>
/// What sets an item off. USER_INPUT and EXPLOSION_BUTTON are one value: the explosion button is
/// the player's input.
/// </summary>
public enum ItemActivationEnum
{
    EXPLOSION_BUTTON,
    USER_INPUT = EXPLOSION_BUTTON,
    ON_DROP,
    ON_BROKE,
    ON_START
}
