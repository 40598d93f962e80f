// Build scene 1, FileSelection: save slots, class cards, customisation pickers and the practice fight.
using ControlFreak2;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the FileSelection scene in code: every reference FileSelectionManager and its parts need
/// is set by field name through Wiring, and clicks and events are tied to methods by name through
/// Wiring.Button, Toggle or Persist.
/// </summary>
public static class FileSelectionScene
{
    /// <summary>
    /// Runs from SceneBuilder.Build when the FileSelection scene loads. The shared camera, save
    /// manager and messages come first, then FileSelectionManager, then everything it references,
    /// and AutoWire(fsm) only after every explicit Set.
    /// </summary>
    public static void Build()
    {
        SceneParts.Camera();
        SceneParts.SaveManager();
        SceneParts.Messages();
        // Resources.Load gives null when no GameSetup asset is at that path, and that null is what
        // GameManager receives.
        GameSetup setup = Resources.Load<GameSetup>("GameSetup");
        var fsm = Wiring.Add<FileSelectionManager>("FileSelectionManager");

        // Practice fight: GameManager (KO background under the main camera, damage texts), touch controls.
        var game = Wiring.Add<GameManager>("GameManager");
        // The practice fight uses a GameManager of its own; its damage texts go under a plain
        // TextContainer child of the GameManager object.
        Wiring.Set(game, "_gameSetup", setup);
        Wiring.Set(game, "_textContainer", Wiring.Add<Transform>("TextContainer", game.transform));
        var rig = Wiring.Add<InputRig>("InputRig");
        // The field name is the button name with its first letter lowered and an underscore in
        // front: Skill1Button becomes _skill1Button, UltraButton becomes _ultraButton. The buttons
        // are children of the InputRig object.
        foreach (string button in new[] { "Skill1Button", "Skill2Button", "UltraButton" })
            Wiring.Set(fsm, "_" + char.ToLowerInvariant(button[0]) + button.Substring(1), Wiring.Add<TouchButtonSpriteAnimator>(button, rig.transform));
        // Instantiate copies the level asset, so the manager gets the Info of a runtime copy and
        // not of the asset loaded from Resources. A missing asset only logs a warning and leaves
        // _testLevel unset.
        MapPointLevel practice = Resources.Load<MapPointLevel>("Levels/Practice");
        if (practice == null)
            Debug.LogWarning("FileSelection: no Resources Levels/Practice (the practice fight level)");
        else
            Wiring.Set(fsm, "_testLevel", Object.Instantiate(practice).Info);

        var preview = Wiring.Add<Camera>("PreviewCamera");
        // The preview camera is handed over as is; the preview position is only a stored value and
        // does not move the camera here.
        Wiring.Set(fsm, "_cameraPreview", preview);
        Wiring.Set(fsm, "_cameraPreviewPosition", new Vector3(0f, 1f, -4f));
        Wiring.Set(fsm, "_classPreviewContainer", Wiring.Add<Transform>("ClassPreviewContainer"));
        // Scene names rather than build indexes; they match the names GameHost registers as build
        // scenes.
        Wiring.Set(fsm, "_welcomeScene", "Welcome");
        Wiring.Set(fsm, "_gameScene", "Game");

        Transform canvas = Wiring.Add<RectTransform>("Canvas");
        Wiring.Set(fsm, "_background", Wiring.Add<Image>("Background", canvas));

        // Save slots 0..2: SaveFileN (Select), FileText, FileExist {PlayerLevel, MapLevel, Class, InfiniteLevel, DeleteButton}, FileNoExist.
        Transform filePanel = Wiring.Add<RectTransform>("FilePanel", canvas);
        // Three slots with ids 0 to 2. The slot and animator arrays share indexes, so
        // _saveFileUIs[i] and _blockFiles[i] both belong to the object SaveFile i.
        var slots = new SaveFileUI[3];
        var slotAnimators = new Animator[slots.Length];
        for (int i = 0; i < slots.Length; i++)
        {
            SaveFileUI slot = slots[i] = Wiring.Add<SaveFileUI>("SaveFile" + i, filePanel);
            slotAnimators[i] = slot.gameObject.AddComponent<Animator>();
            // A click on the slot object itself calls Select on that slot's SaveFileUI.
            Wiring.Persist(slot.gameObject.AddComponent<Button>().onClick, slot, "Select");
            Wiring.Set(slot, "_saveFileId", i);
            Transform exist = Wiring.Add<RectTransform>("FileExist", slot.transform);
            // The texts under FileExist go to _playerLevel, _mapLevel, _class and _infiniteLevel
            // by the same lower-first rule.
            foreach (string text in new[] { "PlayerLevel", "MapLevel", "Class", "InfiniteLevel" })
                Wiring.Set(slot, "_" + char.ToLowerInvariant(text[0]) + text.Substring(1), Wiring.Add<Text>(text, exist));
            // DeleteButton is a child of FileExist and calls Delete on this slot; FileExist itself
            // is stored as a GameObject.
            Wiring.Button("DeleteButton", exist, slot, "Delete");
            Wiring.Set(slot, "_fileExist", exist.gameObject);
            Wiring.AutoWire(slot);
        }
        Wiring.Set(fsm, "_filePanel", filePanel.gameObject);
        Wiring.Set(fsm, "_saveFileUIs", slots);
        Wiring.Set(fsm, "_blockFiles", slotAnimators);
        Transform deletion = Wiring.Add<RectTransform>("FileDeletionPanel", canvas);
        // Confirming a deletion calls the manager's ConfirmFileDeletion, while each slot's
        // DeleteButton calls the slot.
        Wiring.Button("ConfirmDeletionButton", deletion, fsm, "ConfirmFileDeletion");
        Wiring.Set(fsm, "_fileDeletionPanel", deletion.gameObject);

        // Class selection: the card template (ClassCard: Info {descriptions, icons}, PickButton, TestClassButton).
        Transform classPanel = Wiring.Add<RectTransform>("ClassPanel", canvas);
        Wiring.Set(fsm, "_classPanel", classPanel.gameObject);
        Transform cards = Wiring.Add<RectTransform>("ClassCards", classPanel);
        // One ClassCard is built and handed over as _classCardTemplate. Its Info child holds four
        // description texts and three icons, stored under fields named by the lower-first rule
        // (PassiveDescription to _passiveDescription).
        var card = Wiring.Add<ClassCardUI>("ClassCard", cards);
        Transform info = Wiring.Add<RectTransform>("Info", card.transform);
        foreach (string text in new[] { "PassiveDescription", "Skill1Description", "Skill2Description", "UltraDescription" })
            Wiring.Set(card, "_" + char.ToLowerInvariant(text[0]) + text.Substring(1), Wiring.Add<Text>(text, info));
        foreach (string icon in new[] { "Skill1Icon", "Skill2Icon", "UltraIcon" })
            Wiring.Set(card, "_" + char.ToLowerInvariant(icon[0]) + icon.Substring(1), Wiring.Add<Image>(icon, info));
        // _infoElements is an array with the Info object as its only element.
        Wiring.Set(card, "_infoElements", new[] { info.gameObject });
        Wiring.Button("PickButton", card.transform, card, "Pick");
        Wiring.Button("TestClassButton", card.transform, card, "TestClass");
        Wiring.AutoWire(card);
        Wiring.Set(fsm, "_classCardTemplate", card);
        Wiring.Set(fsm, "_backButton", Wiring.Button("BackButton", classPanel, fsm, "PreviousCustomization").gameObject);

        // Skin picker: SkinColorModeToggle, SkinColorBlocks (blocks call SetSkinColor(index, colour)), SkinNextButton -> PickHair.
        Transform skin = Wiring.Make("SkinColorPickerContainer", classPanel, true, typeof(RectTransform), typeof(Animator)).transform;
        // The mode toggle calls SetSkinColorMode. Blocks names its template SkinColorBlock and
        // routes each block's event to SetSkinColor.
        Wiring.Toggle("SkinColorModeToggle", skin, fsm, "SetSkinColorMode");
        Wiring.Set(fsm, "_skinColorBlocks", Blocks("SkinColorBlocks", skin, fsm, "SetSkinColor"));
        Wiring.Button("SkinNextButton", skin, fsm, "PickHair");
        Wiring.Set(fsm, "_skinColorPickerContainer", skin.gameObject);

        // Hair picker: HairItems (items: a Toggle calling HairItemUI.Select, which calls SetHair), ColorHairButton, HairNextButton.
        Transform hair = Wiring.Make("HairPickerContainer", classPanel, true, typeof(RectTransform), typeof(Animator)).transform;
        Transform items = Wiring.Add<ToggleGroup>("HairItems", hair).transform;
        var hairItem = Wiring.Add<HairItemUI>("HairItem", items);
        // The template's toggle joins the ToggleGroup on HairItems. A change on it calls
        // HairItemUI.Select, and the item's own _onSelect event calls
        // FileSelectionManager.SetHair.
        Toggle toggle = hairItem.gameObject.AddComponent<Toggle>();
        toggle.group = items.GetComponent<ToggleGroup>();
        Wiring.Persist(toggle.onValueChanged, hairItem, "Select");
        // _onSelect is read back from the item and cast to UnityEventBase, so Persist adds to the
        // event the component already owns.
        Wiring.Persist((UnityEngine.Events.UnityEventBase)Wiring.Get(hairItem, "_onSelect"), fsm, "SetHair");
        Wiring.Set(hairItem, "_icon", Wiring.Add<Image>("Icon", hairItem.transform));
        Wiring.Set(fsm, "_hairItemTemplate", hairItem);
        Wiring.Button("ColorHairButton", hair, fsm, "ColorHair");
        // The equipment container's next button calls ColorEquipment as well.
        Wiring.Button("HairNextButton", hair, fsm, "ColorEquipment");
        Wiring.Set(fsm, "_hairPickerContainer", hair.gameObject);

        // Equipment (and hair) colours: ColorPickerTitle, EquipmentColorBlocks (SetEquipmentColor(index, colour)),
        // ColorPicker (sliders ColorSlider1/2; the mix calls SetEquipmentColor(colour)), close and next buttons.
        Transform equipment = Wiring.Make("EquipmentColorPickerContainer", classPanel, true, typeof(RectTransform), typeof(Animator)).transform;
        Wiring.Set(fsm, "_colorPickerTitle", Wiring.Add<Text>("ColorPickerTitle", equipment));
        Wiring.Set(fsm, "_equipmentColorBlocks", Blocks("EquipmentColorBlocks", equipment, fsm, "SetEquipmentColor"));
        var picker = Wiring.Add<ColorPicker>("ColorPicker", equipment);
        // _gradient1 runs red, yellow, green, cyan, blue, magenta and back to red over seven
        // evenly spaced keys; _gradient2 goes from black to white.
        Wiring.Set(picker, "_gradient1", Gradient(Color.red, Color.yellow, new Color(0f, 1f, 0f), new Color(0f, 1f, 1f), new Color(0f, 0f, 1f), new Color(1f, 0f, 1f), Color.red));
        Wiring.Set(picker, "_gradient2", Gradient(Color.black, Color.white));
        Wiring.Persist((UnityEngine.Events.UnityEventBase)Wiring.Get(picker, "_onColorMixChange"), fsm, "SetEquipmentColor");
        // Each slider change calls SetColor1 or SetColor2 on the picker.
        Wiring.Persist(Wiring.Add<Slider>("ColorSlider1", picker.transform).onValueChanged, picker, "SetColor1");
        Wiring.Persist(Wiring.Add<Slider>("ColorSlider2", picker.transform).onValueChanged, picker, "SetColor2");
        Wiring.Set(fsm, "_colorPickerCloseButton", Wiring.Button("ColorPickerCloseButton", equipment, fsm, "CloseColorHair").gameObject);
        Wiring.Set(fsm, "_colorPickerNextButton", Wiring.Button("ColorPickerNextButton", equipment, fsm, "ColorEquipment").gameObject);
        Wiring.Set(fsm, "_equipmentColorPickerContainer", equipment.gameObject);
        // The indicator is a child of the class panel, not of the equipment container.
        Wiring.Set(fsm, "_colorPickerIndicator", Wiring.Add<RectTransform>("ColorPickerIndicator", classPanel));

        // _inputBlock gets the GameObject that Make returns.
        Wiring.Set(fsm, "_inputBlock", Wiring.Make("InputBlock", canvas));
        Transform testUI = Wiring.Add<RectTransform>("TestUI", canvas);
        Wiring.Button("CloseTestButton", testUI, fsm, "CloseTest");
        Wiring.Set(fsm, "_testUI", testUI.gameObject);
        Wiring.AutoWire(fsm);
    }

    /// <summary>A ColorBlocksBuilder with its block template (named after the builder); each block's
    /// (index, colour) event calls fsm.method.</summary>
    static ColorBlocksBuilder Blocks(string name, Transform parent, FileSelectionManager fsm, string method)
    {
        // With the name SkinColorBlocks, the template is SkinColorBlock: a child of the builder
        // with an Image added. Its _OnSelectColorIndex event calls the given manager method, and
        // the builder, as Set returns it, is what the caller stores.
        var builder = Wiring.Add<ColorBlocksBuilder>(name, parent);
        var block = Wiring.Add<ColorBlockUI>(name.Replace("Blocks", "Block"), builder.transform);
        block.gameObject.AddComponent<Image>();
        Wiring.Persist((UnityEngine.Events.UnityEventBase)Wiring.Get(block, "_OnSelectColorIndex"), fsm, method);
        return Wiring.Set(builder, "_template", block);
    }

    static Gradient Gradient(params Color[] colors)
    {
        // Key times are spread evenly from 0 to 1: with n colours, key i sits at i/(n-1), so three
        // colours land at 0, 0.5 and 1. A single colour sits at 0, which also avoids dividing by
        // zero. Unity gradients hold at most eight colour keys.
        var keys = new GradientColorKey[colors.Length];
        for (int i = 0; i < colors.Length; i++)
            keys[i] = new GradientColorKey(colors[i], colors.Length > 1 ? i / (float)(colors.Length - 1) : 0f);
        // Alpha stays 1 over the whole range.
        return new Gradient { colorKeys = keys, alphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) } };
    }
}
