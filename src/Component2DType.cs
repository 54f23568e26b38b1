/// <summary>
/// What a destructible is, which decides how it is found and damaged.
/// </summary>
public enum Component2DType
{
    DEFAULT,
    DUST,
    STRUCTURE_STUFF,
    ITEM
}
