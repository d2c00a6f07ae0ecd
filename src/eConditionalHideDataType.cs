/// <summary>
/// How a conditional hide attribute compares its source value. EnumFlag matches on any shared
/// bit; Enum and Integer need an equal value.
/// </summary>
public enum eConditionalHideDataType
{
    Enum = 0,
    EnumFlag,
    Integer
}
