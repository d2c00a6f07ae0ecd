using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J22 localization over the I2 stand-in and the terms in src/Resources.</summary>
public class LocalizationTests
{
    /// <summary>A global parameter provider, as a scene's subclass of RegisterGlobalParameters.</summary>
    class CoinsParameter : RegisterGlobalParameters
    {
        public override string GetParameterValue(string ParamName)
        {
            return ParamName == "COINS" ? "99" : null;
        }
    }

    /// <summary>The menu objects of G1/Localization after their first frame.</summary>
    static GameObject OpenScene()
    {
        Harness.Reset();
        GameObject scene = Object.Instantiate(Resources.Load<GameObject>("G1/Localization"));
        EngineHost.RunFrame();
        return scene;
    }

    static string Text(GameObject scene, string child) => scene.transform.Find(child).GetComponent<Text>().text;

    static string[] Options(GameObject scene, string child) =>
        scene.transform.Find(child).GetComponent<Dropdown>().options.Select(option => option.text).ToArray();

    [Fact]
    public void CycleLanguageSwitchesEveryTextToTheNextLanguage()
    {
        GameObject scene = OpenScene();
        LevelGameDatabaseEntry level = GameDatabase.Instance.GetLevel(eGameDatabaseLevels.level_prehistory01);
        Assert.Equal("Prehistory 1", level.LocalizedName);
        Assert.Equal("English", Text(scene, "LanguageButton"));
        Assert.Equal("Coins: 42", Text(scene, "Coins"));
        Assert.Equal(new[] { "Prehistory", "Wild West" }, Options(scene, "WorldsDropdown"));

        CycleLanguage cycle = scene.GetComponentInChildren<CycleLanguage>();
        cycle.Cycle();
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Assert.Equal("Spanish", Text(scene, "LanguageButton"));
        Assert.Equal("Prehistoria 1", level.LocalizedName);
        Assert.Equal("Monedas: 42", Text(scene, "Coins"));
        Assert.Equal(new[] { "Prehistoria", "Salvaje Oeste" }, Options(scene, "WorldsDropdown"));

        // Past the last language it wraps to the first.
        cycle.Cycle();
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void LanguageIsSetByTheButtonsAndTheDropdown()
    {
        GameObject scene = OpenScene();

        // The scene's SetLanguage sets its language at Start.
        GameObject holder = new GameObject("SetLanguage");
        holder.SetActive(false);
        Harness.Set(holder.AddComponent<global::SetLanguage>(), "language", "Spanish");
        holder.SetActive(true);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        EngineHost.RunFrame();
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);

        // The I2 button applies only a language the manager has.
        I2.Loc.SetLanguage button = new GameObject("Button").AddComponent<I2.Loc.SetLanguage>();
        button._Language = "Klingon";
        button.gameObject.SendMessage("OnClick");
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        button._Language = "English";
        button.gameObject.SendMessage("OnClick");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);

        // The dropdown shows the current language when enabled and selects by option text.
        Dropdown dropdown = scene.transform.Find("LanguageDropdown").GetComponent<Dropdown>();
        LocalizationManager.CurrentLanguage = "Spanish";
        dropdown.gameObject.SetActive(false);
        dropdown.gameObject.SetActive(true);
        Assert.Equal(1, dropdown.value);
        Assert.Equal(new[] { "English", "Spanish" }, Options(scene, "LanguageDropdown"));
        dropdown.value = 0;
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void MissingTermsFallBackAsTheCodeSays()
    {
        OpenScene();

        // Localization falls back to the bare key; the I2 calls give no text.
        Assert.Equal("No such key", Localization.GetTranslation("No such key"));
        Assert.Null(ScriptLocalization.Get("LocalizationSheet/No such key"));
        Assert.Null((string)(LocalizedString)"LocalizationSheet/No such key");
        Assert.Equal("Wild West", ScriptLocalization.Get("LocalizationSheet/Wild West"));
    }

    [Fact]
    public void ParametersAreFilledIntoTranslations()
    {
        GameObject scene = OpenScene();
        LocalizedString coins = "LocalizationSheet/key_menu_coins";
        Assert.Equal("Coins: {[COINS]}", (string)coins);

        // A global provider fills the parameter while it is enabled.
        GameObject global = new GameObject("Globals");
        global.AddComponent<CoinsParameter>();
        Assert.Equal("Coins: 99", (string)coins);
        global.SetActive(false);
        Assert.Equal("Coins: {[COINS]}", (string)coins);

        // The text's own parameters: a changed value is written back and shown at once.
        LocalizationParamsManager parameters = scene.transform.Find("Coins").GetComponent<LocalizationParamsManager>();
        parameters.SetParameterValue("COINS", "7");
        Assert.Equal("Coins: 7", Text(scene, "Coins"));
        parameters.SetParameterValue("NAME", "Kid");
        Assert.Equal(2, parameters._Params.Count);
        Assert.Equal("Kid", parameters.GetParameterValue("NAME"));
    }
}
