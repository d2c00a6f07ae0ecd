// Stand-in for the I2 Localization plug-in (I2.Loc): a provider of values for {[PARAM]} tokens.
namespace I2.Loc
{
    /// <summary>Gives the value of a named parameter, or null when it has none.</summary>
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}
