using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterCreationTests : GameTest
{
    private static void AssertSameRgb(Color expected, Color actual)
    {
        Assert.Equal(expected.r, actual.r, 3);
        Assert.Equal(expected.g, actual.g, 3);
        Assert.Equal(expected.b, actual.b, 3);
    }

    private static FileSelectionManager.customizationPhase Phase()
    {
        return (FileSelectionManager.customizationPhase)Wiring.Get(FileSelectionManager.Instance, "_customizationPhase");
    }

    // Class cards wrap around both ways; the picked look (skin block, hair, hair and weapon
    // colours) is saved with the class by Select, which starts the game with that slot.
    [Fact]
    public void NewCharacterBrowsesClassesAndSavesThePickedLook()
    {
        Run("WelcomeScreen.NewGame", "wait 0.5", "FileSelectionManager.NextClass false");
        Assert.Equal("Mage", Text("ClassCard(Clone)/ClassName"));
        Run("FileSelectionManager.NextClass true");
        Assert.Equal("Swordsman", Text("ClassCard(Clone)/ClassName"));
        Run("FileSelectionManager.NextClass true", "ClassCard(Clone).Pick",
            "SkinColorBlock(Clone)[5].OnPointerClick", "SkinNextButton.OnPointerClick");
        // The "no hair" item set up again with a hair shows that hair's icon, opaque.
        Run("HairItem(Clone)[0].Setup Hair/Short");
        Image icon = Commands.Find("HairItem(Clone)[0]")[0].transform.Find("Icon").GetComponent<Image>();
        Assert.Same(Resources.Load<Hair>("Hair/Short").Icon, icon.sprite);
        Assert.Equal(1f, icon.color.a);
        Run("HairItem(Clone)[2].OnPointerClick", "ColorHairButton.OnPointerClick",
            "EquipmentColorBlock(Clone)[3].OnPointerClick", "ColorPickerCloseButton.OnPointerClick",
            "HairNextButton.OnPointerClick", "EquipmentColorBlock(Clone)[7].OnPointerClick",
            "ColorPickerNextButton.OnPointerClick", "ColorPickerNextButton.OnPointerClick",
            "ColorPickerNextButton.OnPointerClick", "wait 1");

        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Path.Combine(SaveDir, "save_0.json")));
        GameData data = SaveManager.Instance.GameData;
        Assert.Equal(GameSetup.characterClass.Mage, data.Class);
        Assert.Equal(1, data.Hair);
        Assert.Equal(3, data.HairColor.ColorIndex);
        Assert.Equal(5, data.Skin.ColorIndex);
        AssertSameRgb(SaveManager.Instance.Setup.GetSkinColor(5), data.Skin.Color);
        Assert.Equal(7, data.EquipmentColor[2].ColorIndex);
    }

    // Customisation phases: forward skips empty gear slots (the Mage wears no shield and no helmet),
    // back steps to the nearest earlier worn slot, then hair, skin, class choice and file panel.
    [Fact]
    public void CustomisationPhasesStepForwardAndBackSkippingEmptySlots()
    {
        Run("WelcomeScreen.NewGame", "wait 0.5", "FileSelectionManager.NextClass true", "ClassCard(Clone).Pick",
            "SkinNextButton.OnPointerClick", "HairNextButton.OnPointerClick");
        Assert.Equal("Right Weapon", Text("ColorPickerTitle"));
        Run("ColorPickerNextButton.OnPointerClick");
        Assert.Equal("Armor", Text("ColorPickerTitle"));
        Run("ColorPickerNextButton.OnPointerClick");
        Assert.Equal("Accessory", Text("ColorPickerTitle"));

        // Back from Accessory must land on Armor, not reopen Accessory.
        Run("BackButton.OnPointerClick", "wait 1");
        Assert.Equal("Armor", Text("ColorPickerTitle"));
        Run("BackButton.OnPointerClick", "wait 1");
        Assert.Equal("Right Weapon", Text("ColorPickerTitle"));
        Assert.Equal(FileSelectionManager.customizationPhase.RightWeapon, Phase());
        Run("BackButton.OnPointerClick");
        Assert.Equal(FileSelectionManager.customizationPhase.Hair, Phase());
        Run("BackButton.OnPointerClick");
        Assert.Equal(FileSelectionManager.customizationPhase.Skin, Phase());
        Run("BackButton.OnPointerClick");
        Assert.Equal(FileSelectionManager.customizationPhase.None, Phase());
        Assert.True(Flows.Shows("ClassCard(Clone)/PickButton"));
        Run("BackButton.OnPointerClick");
        Assert.True(Flows.Shows("SaveFile0"));
        Assert.False(Flows.Shows("ClassCard(Clone)"));
    }

    // The practice fight runs the shown class in its tutorial gear and closes back to the
    // class cards without saving anything.
    [Fact]
    public void PracticeFightUsesTheTutorialGearAndClosesWithoutSaving()
    {
        Run("WelcomeScreen.NewGame", "wait 0.5", "ClassCard(Clone).TestClass", "wait 1");
        GameDatabase.CharacterClassSettings sword = SaveManager.Instance.Database.GetClassData(GameSetup.characterClass.Sword);
        Assert.True(GameManager.Instance.GameStarted);
        Assert.True(Flows.Shows("CloseTestButton"));
        Assert.False(Flows.Shows("ClassCard(Clone)"));
        Assert.Same(sword.TutorialEquipment.RightWeapon, GameManager.Instance.EquipBasePlayer1.RightWeapon.EquipmentData);
        Assert.True(UFE.GetCPU(2));
        Assert.False(UFE.GetCPU(1));

        Run("CloseTestButton.OnPointerClick", "wait 1");
        Assert.False(GameManager.Instance.GameStarted);
        Assert.True(Flows.Shows("ClassCard(Clone)"));
        Assert.False(File.Exists(Path.Combine(SaveDir, "save_0.json")));
    }

    // Colour picking and the palette index scheme: blocks sample each palette group at j / blocks
    // with indexes running across groups (GameSetup.GetSkinColor(i) is block i); the mode toggle
    // swaps the skin palette; a block click stores its index, the slider picker then only its mixed
    // colour.
    [Fact]
    public void ColourBlocksSampleThePalettesAndThePickerMixesTheWeaponColour()
    {
        Run("WelcomeScreen.NewGame", "wait 0.5", "ClassCard(Clone).Pick");
        GameSetup setup = SaveManager.Instance.Setup;
        Assert.Equal(8, Commands.Find("SkinColorBlock(Clone)").Count);
        foreach (int i in new[] { 0, 3, 4, 7 })
        {
            AssertSameRgb(setup.GetSkinColor(i), Commands.Find("SkinColorBlock(Clone)[" + i + "]")[0].GetComponent<Image>().color);
        }

        Run("SkinColorModeToggle.set_isOn true");
        Assert.Equal(12, Commands.Find("SkinColorBlock(Clone)").Count);
        Assert.True(SaveManager.Instance.GameData.SkinColorMode);

        Run("SkinNextButton.OnPointerClick", "HairNextButton.OnPointerClick", "EquipmentColorBlock(Clone)[7].OnPointerClick",
            "ColorSlider1.set_value 0.5", "ColorSlider2.set_value 0.5", "ClassCard(Clone).Select", "wait 1");
        FileSelectionManager.ColorData right = SaveManager.Instance.GameData.EquipmentColor[2];
        Assert.Equal(7, right.ColorIndex);
        AssertSameRgb(new Color(0f, 1f, 1f), right.Color);
        Assert.True(SaveManager.Instance.GameData.SkinColorMode);
    }

    // SaveManager.SaveClass: a new slot keeps the colour mode set for it, not that of another slot
    // file selection loaded to show it.
    [Fact]
    public void ANewCharacterSavesItsOwnSkinColourMode()
    {
        Run("WelcomeScreen.Play", "SaveFile0.Select", "ClassCard(Clone).Pick", "SkinColorModeToggle.set_isOn true",
            "ClassCard(Clone).Select", "wait 0.5", "GameManager.GoToFileSelection", "wait 0.5");
        Run("SaveFile1.Select", "ClassCard(Clone).Select", "wait 0.5");
        Assert.False(SaveManager.Instance.GameData.SkinColorMode);
        Run("GameManager.GoToFileSelection", "wait 0.5", "SaveFile2.Select", "ClassCard(Clone).Pick",
            "SkinColorModeToggle.set_isOn true", "ClassCard(Clone).Select", "wait 0.5");
        Assert.True(SaveManager.Instance.GameData.SkinColorMode);
        Assert.Contains("\"_skinColorMode\": true", File.ReadAllText(Path.Combine(SaveDir, "save_0.json")));
    }
}
