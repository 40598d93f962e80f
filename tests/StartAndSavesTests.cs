using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class StartAndSavesTests : GameTest
{
    private string SlotFile(int slot)
    {
        return Path.Combine(SaveDir, "save_" + slot + ".json");
    }

    // Welcome -> file selection -> a chosen file (new, later saved) opens the game through the
    // Welcome scene; leaving the game goes through the Cleaner scene back to file selection.
    [Fact]
    public void ScenesGoFromWelcomeToTheGameAndBackThroughTheCleaner()
    {
        var scenes = new List<string>();
        UnityAction<Scene, LoadSceneMode> record = (scene, mode) => scenes.Add(scene.name);
        SceneManager.sceneLoaded += record;
        try
        {
            Run("WelcomeScreen.Play", "SaveFile0.Select", "ClassCard(Clone).Select", "wait 0.5");
            SaveManager kept = SaveManager.Instance;
            Run("GameManager.GoToFileSelection", "wait 0.5");
            Assert.NotSame(kept, SaveManager.Instance);
            Assert.Equal("Swordsman", Text("SaveFile0/Class"));
            Run("SaveFile0.Select", "wait 0.5");
        }
        finally
        {
            SceneManager.sceneLoaded -= record;
        }

        Assert.Equal(new[] { "FileSelection", "Welcome", "Game", "Cleaner", "FileSelection", "Welcome", "Game" }, scenes);
        Assert.Equal(GameSetup.characterClass.Sword, SaveManager.Instance.GameData.Class);
    }

    // A used slot shows its progress; delete asks first; a confirm with nothing pending does
    // nothing; an empty slot opens class selection and is remembered in PlayerPrefs.
    [Fact]
    public void SaveSlotsShowProgressDeleteAfterConfirmationAndRememberTheLastSlot()
    {
        Run("WelcomeScreen.Play");
        SaveManager.SaveFileId = 2;
        SaveManager.Instance.GameData.Class = GameSetup.characterClass.Mage;
        SaveManager.Instance.SaveClass();
        GameData data = SaveManager.Instance.GameData;
        data.PlayerLevel = 3;
        data.MapLevel = 2;
        data.InfiniteLevel = 7;
        SaveManager.Instance.Save(true);
        Run("SaveFile2.Refresh");
        Assert.Equal(new[] { "4", "3", "Mage", "7" }, new[]
        {
            Text("SaveFile2/PlayerLevel"), Text("SaveFile2/MapLevel"), Text("SaveFile2/Class"), Text("SaveFile2/InfiniteLevel")
        });

        Run("FileSelectionManager.ConfirmFileDeletion", "SaveFile2.Delete");
        Assert.True(File.Exists(SlotFile(2)));
        Assert.True(Flows.Shows("FileDeletionPanel"));
        Run("ConfirmDeletionButton.OnPointerClick");
        Assert.False(File.Exists(SlotFile(2)));
        Assert.True(Flows.Shows("SaveFile2/FileNoExist"));
        Assert.False(Flows.Shows("FileDeletionPanel"));

        Run("SaveFile1.Select");
        Assert.True(Flows.Shows("ClassCard(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("LastFile"));
    }

    // SaveManager: only the slot GameData belongs to is written, unchanged data is not rewritten,
    // a load reads the file back (a missing slot gives a new character) and delete clears the slot.
    [Fact]
    public void SaveManagerWritesItsOwnSlotOnlyWhenChangedReloadsAndDeletes()
    {
        SaveManager save = SaveManager.Instance;
        int written = 0;
        save.OnSave += () => written++;
        SaveManager.SaveFileId = 0;
        save.GameData.Class = GameSetup.characterClass.Mage;
        save.SaveClass();
        save.GameData.Gold = 123;
        SaveManager.SaveFileId = 1;
        save.Save(true);
        Assert.False(File.Exists(SlotFile(1)));

        SaveManager.SaveFileId = 0;
        written = 0;
        save.Save(false);
        save.Save(false);
        Assert.Equal(1, written);

        save.GameData.Gold = 5;
        save.ForceLoad();
        Assert.Equal(123, save.GameData.Gold);
        SaveManager.SaveFileId = 1;
        save.ForceLoad();
        Assert.Equal(0, save.GameData.Gold);
        Assert.Equal(GameSetup.characterClass.Mage, save.GameData.Class);

        SaveManager.SaveFileId = 0;
        save.ForceLoad();
        save.DeleteSaveFile(0);
        save.Save(true);
        Assert.False(File.Exists(SlotFile(0)));
        Assert.Equal(GameSetup.characterClass.None, save.GameData.Class);
    }
}
