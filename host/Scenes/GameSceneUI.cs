// Build scene 2, Game: the UI parts (fight HUD, map header, panels, the map's screens).
using System.Collections.Generic;
using ControlFreak2;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameScene.Build calls these helpers in this order: FightHud, MapHeader, Panels, Screens.
/// MapHeader must run before Panels and Screens, which place OfferButton and CrystalsButton under
/// the header it stores. Panels must run after FightHud, which fills the player 1 health bar the
/// boost panel reads.
/// </summary>
static class GameSceneUI
{
    /// <summary>
    /// The map header transform: set by MapHeader, read by Panels and Screens, and null until
    /// MapHeader has run.
    /// </summary>
    static Transform s_Header;

    /// <summary>Fight HUD: per side health bar (SliderText, trailing SliderCopier bar), combo and damage counters,
    /// attack tiles (TiledSlider) and gauge, resting marker; announcer texts, pause button and panel, touch buttons
    /// with their cooldown fills (SkillCooldownUI) and the ultra's sprite-sheet flash.</summary>
    public static GameObject FightHud(UIManager ui, Transform canvas)
    {
        // FightUI is the root of every HUD part. It goes to UIManager here, and GameScene also
        // gives it to GameManager.
        GameObject fight = Wiring.Make("FightUI", canvas);
        Transform f = fight.transform;
        // p takes the values 1 and 2, giving the prefixes P1 and P2, as in P1HealthBar. counters
        // is the object UIManager already holds in _player1Counters or _player2Counters, and the
        // Set calls below write into it.
        for (int p = 1; p <= 2; p++)
        {
            string s = "P" + p;
            object counters = Wiring.Get(ui, "_player" + p + "Counters");
            var health = Wiring.Add<Slider>(s + "HealthBar", f);
            // SliderText gets a Text on its own object, under the health slider.
            var healthText = Wiring.Add<SliderText>(s + "HealthText", health.transform);
            healthText.gameObject.AddComponent<Text>();
            Wiring.Set(healthText, "_mode", SliderText.mode.AbsoluteValue_Total);
            // The trail is a separate object with its own Slider, pointed at the health bar
            // through _target, with _delay 0.5 and _speed 2.
            var trail = Wiring.Add<SliderCopier>(s + "HealthTrail", f);
            trail.gameObject.AddComponent<Slider>();
            Wiring.Set(trail, "_target", health);
            Wiring.Set(trail, "_delay", 0.5f);
            Wiring.Set(trail, "_speed", 2f);
            // TiledSlider gets a start tile and a middle tile, each a CanvasGroup child. The same
            // TiledSlider becomes the counters' _attacksCounter.
            var tiles = Wiring.Add<TiledSlider>(s + "AttackTiles", f);
            Wiring.Set(tiles, "_startTile", Wiring.Add<CanvasGroup>("StartTile", tiles.transform));
            Wiring.Set(tiles, "_middleTile", Wiring.Add<CanvasGroup>("MiddleTile", tiles.transform));
            Wiring.Set(counters, "_healthBar", health);
            // Combo and damage counters, like the endless-level counter below, are TextMeshProUGUI
            // with an Animator on the same object (see Animated).
            Wiring.Set(counters, "_comboCounter", Animated<TextMeshProUGUI>(s + "ComboCounter", f));
            Wiring.Set(counters, "_damageCounter", Animated<TextMeshProUGUI>(s + "DamageCounter", f));
            Wiring.Set(counters, "_gaugeBar", Wiring.Add<Slider>(s + "GaugeBar", f));
            Wiring.Set(counters, "_attacksCounter", tiles);
            // The resting marker is a Text reading RESTING, stored as its GameObject.
            Wiring.Set(counters, "_restingIndicator", Label(s + "Resting", f, "RESTING").gameObject);
        }

        // The pause panel is inside FightUI; its buttons call UIManager.RestartGame and ExitGame.
        Transform pause = Wiring.Make("PausePanel", f).transform;
        Wiring.Button("RestartButton", pause, ui, "RestartGame");
        Wiring.Button("QuitFightButton", pause, ui, "ExitGame");
        Wiring.Set(ui, "_fightUI", fight);
        Wiring.Set(ui, "_pausePanel", pause.gameObject);
        // _pauseButton gets the button's GameObject; no click listener is added here.
        Wiring.Set(ui, "_pauseButton", Wiring.Add<Button>("PauseButton", f).gameObject);
        Wiring.Set(ui, "_infiniteLevelCounter", Animated<TextMeshProUGUI>("InfiniteLevelCounter", f));
        Wiring.Set(ui, "_fightText", Label("FightText", f, "FIGHT!").gameObject);
        Wiring.Set(ui, "_koText", Label("KOText", f, "K.O.").gameObject);
        Wiring.Set(ui, "_perfectText", Label("PerfectText", f, "PERFECT").gameObject);

        // Touch buttons: Button1 attack (attacks left), Button2/3 skills and Button5 ultra (cooldown / gauge), Button4 block.
        Cooldown(Wiring.Make("AttackButton", f).transform, "Attack", ButtonPress.Button1, SkillCooldownUI.mode.Attacks);
        // AttackButton and BlockButton are plain objects with no TouchButtonSpriteAnimator, so
        // their Cooldown result is dropped. The two skills and the ultra are
        // TouchButtonSpriteAnimator objects whose animator goes to UIManager. Each cooldown is
        // bound to one ButtonPress, Button1 to Button5, in its own mode.
        Wiring.Set(ui, "_skill1Button", Cooldown(Skill("Skill1Button", f), "Skill1", ButtonPress.Button2, SkillCooldownUI.mode.Cooldown));
        Wiring.Set(ui, "_skill2Button", Cooldown(Skill("Skill2Button", f), "Skill2", ButtonPress.Button3, SkillCooldownUI.mode.Cooldown));
        // The ultra's transform is kept because the flash below is its child.
        Transform ultra = Skill("UltraButton", f);
        Wiring.Set(ui, "_ultraButton", Cooldown(ultra, "Ultra", ButtonPress.Button5, SkillCooldownUI.mode.Gauge));
        Cooldown(Wiring.Make("BlockButton", f).transform, "Block", ButtonPress.Button4, SkillCooldownUI.mode.Block);

        // The ultra's flash: animation events (AnimatorEventListener) step a sprite sheet through SpriteSheetPlayer.
        GameObject flash = Wiring.Make("UltraFlash", ultra, true, typeof(Image), typeof(SpriteSheet), typeof(SpriteSheetPlayer),
            typeof(Animator), typeof(AnimatorEventListener));
        // The sheet draws into the flash's Image from three sprites loaded from Art/UltraFlash1 to
        // 3.
        var sheet = flash.GetComponent<SpriteSheet>();
        Wiring.Set(sheet, "_image", flash.GetComponent<Image>());
        Wiring.Set(sheet, "_sprites", new[] { Art<Sprite>("Art/UltraFlash1"), Art<Sprite>("Art/UltraFlash2"), Art<Sprite>("Art/UltraFlash3") });
        Wiring.Set(flash.GetComponent<SpriteSheetPlayer>(), "_spriteSheet", sheet);
        // Two listener entries. An animation event named Begin calls SpriteSheet.Begin, and one
        // named Next calls SpriteSheetPlayer.Next. Each entry's _event is given a new UnityEvent
        // before Persist adds to begin.Event or next.Event.
        var begin = new AnimatorEventListener.EventData();
        var next = new AnimatorEventListener.EventData();
        Wiring.Set(begin, "_event", new UnityEngine.Events.UnityEvent());
        Wiring.Set(next, "_event", new UnityEngine.Events.UnityEvent());
        Wiring.Set(begin, "_name", "Begin");
        Wiring.Persist(begin.Event, sheet, "Begin");
        Wiring.Set(next, "_name", "Next");
        Wiring.Persist(next.Event, flash.GetComponent<SpriteSheetPlayer>(), "Next");
        // The listener's _events array holds both entries, Begin first.
        Wiring.Set(flash.GetComponent<AnimatorEventListener>(), "_events", new[] { begin, next });
        return fight;
    }

    /// <summary>Map header (part of the map container, hidden in fights): player level, experience bar, gold, gems,
    /// endless level and gems, stage names and buttons.</summary>
    public static void MapHeader(UIManager ui, Transform map)
    {
        // MapUI is a child of the map container, not of the canvas. Its transform is also kept in
        // s_Header for Panels and Screens.
        Transform h = s_Header = Wiring.Make("MapUI", map).transform;
        Wiring.Set(ui, "_levelText", Label("LevelText", h));
        var experience = Wiring.Add<Slider>("ExperienceSlider", h);
        // The SliderText in AbsoluteValue_Total mode is what Set returns, and the Text is added on
        // its object.
        Wiring.Set(Wiring.Add<SliderText>("ExperienceText", experience.transform), "_mode", SliderText.mode.AbsoluteValue_Total)
            .gameObject.AddComponent<Text>();
        Wiring.Set(ui, "_experienceSlider", experience);
        // Speed 100, acceleration 200 and initial acceleration 400 are the experience slider's
        // float settings on UIManager.
        Wiring.Set(ui, "_experienceSliderSpeed", 100f);
        Wiring.Set(ui, "_experienceSliderAcceleration", 200f);
        Wiring.Set(ui, "_experienceSliderInitialAcceleration", 400f);
        Wiring.Set(ui, "_goldText", Label("GoldText", h));
        Wiring.Set(ui, "_gemsText", Label("GemsText", h));
        Wiring.Set(ui, "_infiniteGemsText", Label("InfiniteGemsText", h));
        Wiring.Set(ui, "_infiniteLevelText", Label("InfiniteLevelText", h));
        Wiring.Set(ui, "_currentStageName", Label("StageNameText", h));
        // Each stage button carries a label child for a stage name. UIManager gets the buttons as
        // GameObjects and the labels as Text; no click listener is added here.
        var previous = Wiring.Add<Button>("PreviousStageButton", h);
        var nextStage = Wiring.Add<Button>("NextStageButton", h);
        Wiring.Set(ui, "_previousStageButton", previous.gameObject);
        Wiring.Set(ui, "_previousStageName", Label("PreviousStageName", previous.transform));
        Wiring.Set(ui, "_nextStageButton", nextStage.gameObject);
        Wiring.Set(ui, "_nextStageName", Label("NextStageName", nextStage.transform));
    }

    /// <summary>Result, level-up, boost, settings, level info, offer and shop panels.</summary>
    public static void Panels(UIManager ui, MapManager map, GameSetup setup, Transform canvas)
    {
        // The result panel gets won and lost titles, three counters made by Counter, and three
        // star images. ContinueButton calls WinPanel.Continue.
        var win = Wiring.Add<WinPanel>("WinPanel", canvas);
        Transform w = win.transform;
        Wiring.Set(win, "_wonTitle", Label("WonTitle", w, "VICTORY").gameObject);
        Wiring.Set(win, "_lostTitle", Label("LostTitle", w, "DEFEAT").gameObject);
        Wiring.Set(win, "_experience", Counter("WinExperience", w));
        Wiring.Set(win, "_gold", Counter("WinGold", w));
        Wiring.Set(win, "_gems", Counter("WinGems", w));
        Wiring.Set(win, "_stars", new[] { Wiring.Make("Star1", w, true, typeof(Image)), Wiring.Make("Star2", w, true, typeof(Image)),
            Wiring.Make("Star3", w, true, typeof(Image)) });
        // The crystal icon and name are children of CrystalReward, which WinPanel gets as a
        // GameObject.
        Transform crystal = Wiring.Make("CrystalReward", w).transform;
        Wiring.Set(win, "_crystalReward", crystal.gameObject);
        Wiring.Set(win, "_crystalIcon", Wiring.Add<Image>("CrystalRewardIcon", crystal));
        Wiring.Set(win, "_crystalName", Label("CrystalRewardName", crystal));
        Wiring.Button("ContinueButton", w, win, "Continue");
        Wiring.Set(ui, "_winPanel", win);

        // Added with the false flag, as the shop content and templates are made inactive. Counters
        // LevelUpLevel, LevelUpGold, LevelUpGems and LevelUpSkillPoints go to _level, _gold, _gems
        // and _skillPoints. MapManager, not UIManager, holds this panel.
        var levelUp = Wiring.Add<LevelUpPanel>("LevelUpPanel", canvas, false);
        // LevelUpPanel only sets the targets, so its counters start counting on their own (_autoStart).
        foreach (string part in new[] { "Level", "Gold", "Gems", "SkillPoints" })
            Wiring.Set(levelUp, "_" + char.ToLowerInvariant(part[0]) + part.Substring(1),
                Wiring.Set(Counter("LevelUp" + part, levelUp.transform), "_autoStart", true));
        Wiring.Button("LevelUpCloseButton", levelUp.transform, levelUp, "Hide");
        Wiring.Set(map, "_levelUpPanel", levelUp);

        var boost = Wiring.Add<BoostPanel>("BoostPanel", canvas, false);
        var amounts = new List<Text>();
        var prices = new List<Text>();
        // One option per entry of setup.BoostOptions, so an empty array builds none. Names count
        // from 1 but the Buy argument is the zero-based i: BoostOption1 calls Buy(0), BoostOption2
        // calls Buy(1).
        for (int i = 0; i < setup.BoostOptions.Length; i++)
        {
            Transform option = Wiring.Button("BoostOption" + (i + 1), boost.transform, boost, "Buy", i).transform;
            amounts.Add(Label("BoostAmount" + (i + 1), option));
            prices.Add(Label("BoostPrice" + (i + 1), option));
        }
        Wiring.Set(boost, "_amountTexts", amounts);
        Wiring.Set(boost, "_priceTexts", prices);
        // The boost panel reads player 1's health bar out of UIManager's counters, so FightHud
        // must already have filled _player1Counters._healthBar.
        Wiring.Set(boost, "_playerHealthBar", Wiring.Get(Wiring.Get(ui, "_player1Counters"), "_healthBar"));
        Wiring.Button("BoostCloseButton", boost.transform, boost, "Close");
        Wiring.Set(ui, "_boostPanel", boost);

        // Settings: volume sliders (saved on change, value shown by SliderText), resolution list, exit prompt, rate link.
        Transform settings = Wiring.Make("SettingsPanel", canvas, true, typeof(UIPanel)).transform;
        // Each slider change calls UIManager.SetSfxVolume or SetMusicVolume, and a SliderText
        // child in Percent mode shows the value.
        Wiring.Set(ui, "_sfxVolumeSlider", Volume("SfxSlider", "SfxValue", settings, ui, "SetSfxVolume"));
        Wiring.Set(ui, "_musicVolumeSlider", Volume("MusicSlider", "MusicValue", settings, ui, "SetMusicVolume"));
        // Dropdown.onValueChanged passes the chosen option's index to SetResolution; UIManager
        // also keeps the dropdown itself as _resolutionOptions.
        var resolution = Wiring.Add<Dropdown>("ResolutionDropdown", settings);
        Wiring.Persist(resolution.onValueChanged, ui, "SetResolution");
        Wiring.Set(ui, "_resolutionOptions", resolution);
        Wiring.Button("CloseAppButton", settings, ui, "CloseApplication");
        // urlbutton gets a Button on its own object, and a click calls its OpenURL.
        var rate = Wiring.Add<urlbutton>("RateButton", settings);
        Wiring.Persist(rate.gameObject.AddComponent<Button>().onClick, rate, "OpenURL");

        // Level info of a tapped node; its fight button starts the level.
        GameObject info = Wiring.Make("LevelInfoPanel", canvas, true, typeof(UIPanel));
        // The info panel's texts, icon and buttons are all wired to MapManager, not to a script on
        // the panel.
        Wiring.Set(map, "_levelInfoPanel", info);
        Wiring.Set(map, "_levelName", Label("LevelName", info.transform));
        Wiring.Set(map, "_levelDescription", Label("LevelDescription", info.transform));
        Wiring.Set(map, "_levelIcon", Wiring.Add<Image>("LevelIcon", info.transform));
        Wiring.Set(map, "_levelGold", Label("LevelGold", info.transform));
        Wiring.Set(map, "_levelExperience", Label("LevelExperience", info.transform));
        Wiring.Set(map, "_levelGems", Label("LevelGems", info.transform));
        Wiring.Button("FightButton", info.transform, map, "FightSelectedLevel");
        Wiring.Button("CloseInfoButton", info.transform, map, "CloseMapPointInfo");

        // Daily offer (hidden through its CanvasGroup) and its map button; the shop stays active, its content does not.
        GameObject offerObject = Wiring.Make("OfferPanel", canvas, true, typeof(CanvasGroup), typeof(UIPanel), typeof(OfferPanel));
        // OfferPanel, its CanvasGroup and its UIPanel share one object. OfferCounter groups the
        // time-left label under _counterContainer.
        var offer = offerObject.GetComponent<OfferPanel>();
        Wiring.Set(offer, "_icon", Wiring.Add<Image>("OfferIcon", offerObject.transform));
        Wiring.Set(offer, "_description", Label("OfferDescription", offerObject.transform));
        Wiring.Set(offer, "_price", Label("OfferPrice", offerObject.transform));
        Transform counter = Wiring.Make("OfferCounter", offerObject.transform).transform;
        Wiring.Set(offer, "_counterContainer", counter.gameObject);
        Wiring.Set(offer, "_timeLeft", Label("OfferTimeLeft", counter));
        Wiring.Button("OfferBuyButton", offerObject.transform, offer, "Buy");
        Wiring.Button("OfferCloseButton", offerObject.transform, offer, "Close");
        // The button that calls ShowOffer is placed in the map header. The Image added to it
        // becomes the offer's _currentOfferButtonIcon.
        Button offerButton = Wiring.Button("OfferButton", s_Header, offer, "ShowOffer");
        Wiring.Set(offer, "_currentOfferButtonIcon", offerButton.gameObject.AddComponent<Image>());
        Wiring.Set(map, "_offerPanel", offer);

        // ShopManager and UIPanel sit on one active object. ShopContent is made with false and
        // becomes the shop's _content.
        GameObject shopObject = Wiring.Make("Shop", canvas, true, typeof(ShopManager), typeof(UIPanel));
        Transform content = Wiring.Make("ShopContent", shopObject.transform, false).transform;
        // Two balance displays, ShopGold and ShopGems, named from the enum value; _dataType tells
        // each one which value it shows.
        foreach (SaveDataUI.dataType type in new[] { SaveDataUI.dataType.Gold, SaveDataUI.dataType.Gems })
        {
            var balance = Wiring.Add<SaveDataUI>("Shop" + type, content);
            Wiring.Set(balance, "_text", balance.gameObject.AddComponent<Text>());
            Wiring.Set(balance, "_dataType", type);
        }
        Wiring.Set(shopObject.GetComponent<ShopManager>(), "_content", content.gameObject);
        Wiring.Set(ui, "_shop", shopObject.GetComponent<ShopManager>());
    }

    /// <summary>The map's screens: crystals, player stats, item stats and comparison, inventory (hair), friends.</summary>
    public static void Screens(GameSetup setup, Transform canvas)
    {
        // Crystals: hidden through its CanvasGroup until ShowCanvas (the map's CrystalsButton).
        GameObject crystalObject = Wiring.Make("CrystalCanvas", canvas, true, typeof(CanvasGroup), typeof(UIPanel), typeof(CrystalCanvas));
        // CrystalCanvas fields are set directly. Only the per-kind buttons and amounts, whose
        // names are built at run time, go through Wiring.Set.
        var crystals = crystalObject.GetComponent<CrystalCanvas>();
        CanvasGroup group = crystalObject.GetComponent<CanvasGroup>();
        group.alpha = 0f;
        group.interactable = group.blocksRaycasts = false;
        Transform c = crystalObject.transform;
        crystals.windowTitle = Label("CrystalTitle", c);
        crystals.titleCrystalIcon = Wiring.Add<Image>("CrystalTitleIcon", c);
        Transform main = Wiring.Make("CrystalMainPanel", c).transform;
        crystals.mainPanel = main.gameObject;
        string[] kinds = { "Fire", "Ice", "Poison", "Light" };
        // For each kind, the button calls ChooseCrystal with the Crystal asset at Crystals/<kind>,
        // which is null if that asset is absent. Fields such as fireCrystalButton and
        // fireCrystalAmount take the lower-first name with no underscore, unlike the other fields
        // here.
        foreach (string kind in kinds)
        {
            Button button = Wiring.Button(kind + "CrystalButton", main, crystals, "ChooseCrystal", Resources.Load<Crystal>("Crystals/" + kind));
            Text amount = Label(kind + "CrystalAmount", button.transform);
            Wiring.Set(crystals, char.ToLowerInvariant(kind[0]) + kind.Substring(1) + "CrystalButton", button);
            Wiring.Set(crystals, char.ToLowerInvariant(kind[0]) + kind.Substring(1) + "CrystalAmount", amount);
        }
        // The weapon panel is made with false and holds the add and remove buttons, the socketed
        // crystal with its icon, the weapon list and its stats.
        Transform weapons = Wiring.Make("CrystalWeaponPanel", c, false).transform;
        crystals.weaponPanel = weapons.gameObject;
        crystals.addCrystalButton = Wiring.Button("AddCrystalButton", weapons, crystals, "AddCrystal");
        crystals.removeCrystalButton = Wiring.Button("RemoveCrystalButton", weapons, crystals, "OpenRewardedAdWindow");
        crystals.crystalContainer = Wiring.Make("SocketedCrystal", weapons);
        crystals.crystalIcon = Wiring.Add<Image>("SocketedCrystalIcon", crystals.crystalContainer.transform);
        crystals.weaponsContainer = Wiring.Add<ToggleGroup>("WeaponsList", weapons).transform;
        // Templates is made with false. Item gives the weapon template its Toggle and Image, then
        // AutoWire hands the item back for itemTemplate.
        Transform templates = Wiring.Make("Templates", c, false).transform;
        crystals.itemTemplate = Wiring.AutoWire(Item<InventoryUIItem>("WeaponItem", templates));
        // The crystal weapon stats get the Weapon prefix, so their children are named apart from
        // the other displayers', as in WeaponHealth against ItemHealth.
        crystals.equipmentStats = Prefixed(Wiring.Add<EquipmentStatsDisplayer>("CrystalWeaponStats", weapons), "Weapon");
        Wiring.Button("CrystalsBackButton", weapons, crystals, "ShowMainPanel");
        // The warning is a CanvasGroup at alpha 0: invisible while its object stays active.
        crystals.lowCrystalsWarning = Wiring.Add<CanvasGroup>("LowCrystalsWarning", c);
        crystals.lowCrystalsWarning.alpha = 0f;
        crystals.warningText = Label("LowCrystalsText", crystals.lowCrystalsWarning.transform);
        Transform ad = Wiring.Make("RewardedAdWindow", c, false).transform;
        crystals.rewardedAdWindow = ad.gameObject;
        Wiring.Button("WatchAdButton", ad, crystals, "ShowRewardedAd");
        Wiring.Button("CloseAdButton", ad, crystals, "CloseRewardedAdWindow");
        Wiring.Button("CrystalsCloseButton", c, crystals, "HideCanvas");
        // The crystals screen opens from a button placed in the map header.
        Wiring.Button("CrystalsButton", s_Header, crystals, "ShowCanvas");

        // Stats of the player (upgrades + worn gear), of one item, and of two items side by side.
        var stats = Prefixed(Wiring.Add<PlayerStatsUI>("PlayerStats", canvas), "Player");
        // The player stats get white as _statNormalColor and yellow as _statCapColor.
        Wiring.Set(stats, "_statNormalColor", Color.white);
        Wiring.Set(stats, "_statCapColor", Color.yellow);
        // Stats gives each displayer the same label and colours; the crystal weapon displayer made
        // earlier gets them here too.
        Stats(Prefixed(Wiring.Add<EquipmentStatsDisplayer>("EquipmentStats", canvas), "Item"));
        Stats(crystals.equipmentStats);
        var selector = Wiring.Add<ItemSelector>("ItemSelector", canvas);
        // ItemSelector already holds the _itemA and _itemB objects. Their _stats become displayers
        // prefixed ItemA and ItemB, and the selector's colours are green for advantage, red for
        // disadvantage and white for neutral.
        Wiring.Set(Wiring.Get(selector, "_itemA"), "_stats", Stats(Prefixed(Wiring.Add<EquipmentStatsDisplayer>("ItemA", selector.transform), "ItemA")));
        Wiring.Set(Wiring.Get(selector, "_itemB"), "_stats", Stats(Prefixed(Wiring.Add<EquipmentStatsDisplayer>("ItemB", selector.transform), "ItemB")));
        Wiring.Set(selector, "_advantageColor", new Color(0f, 1f, 0f));
        Wiring.Set(selector, "_disadvantageColor", Color.red);
        Wiring.Set(selector, "_neutralColor", Color.white);
        Wiring.Button("ItemSelectorCloseButton", selector.transform, selector, "Close");

        // Inventory: hair list (HairUIItem toggles in an InventoryItemsGroup) shown on a preview of the first class;
        // hair choices (HairItemUI) put a hair on the same preview.
        var inventory = Wiring.Add<Inventory>("Inventory", canvas);
        EquipmentBase preview = null;
        // The preview stays null unless the database has a first class whose CharacterInfo and
        // characterPrefab both exist; Unity objects test false when missing or destroyed. That
        // prefab is then instantiated under Inventory as InventoryPreview, and its EquipmentBase
        // is used, which is null if it has none.
        GameDatabase.CharacterClassSettings firstClass = setup.Database.Classes.Length > 0 ? setup.Database.Classes[0] : null;
        if (firstClass != null && firstClass.CharacterInfo && firstClass.CharacterInfo.characterPrefab)
        {
            GameObject model = Object.Instantiate(firstClass.CharacterInfo.characterPrefab, inventory.transform);
            model.name = "InventoryPreview";
            preview = model.GetComponent<EquipmentBase>();
        }
        var hairGroup = Wiring.Add<InventoryItemsGroup>("HairGroup", inventory.transform);
        // Every HairUIItem toggle joins this ToggleGroup below, so only one hair item is on at a
        // time.
        var toggleGroup = hairGroup.gameObject.AddComponent<ToggleGroup>();
        Wiring.Set(hairGroup, "_preview", preview);
        Transform choices = Wiring.Make("HairChoices", inventory.transform).transform;
        Hair[] hairs = setup.Database.HairStyles;
        // One list item and one choice per hair style, numbered from 1, so Hair1 is HairStyles[0].
        // With no styles, both lists stay empty.
        for (int i = 0; i < hairs.Length; i++)
        {
            HairUIItem item = Wiring.AutoWire(Item<HairUIItem>("Hair" + (i + 1), hairGroup.transform));
            // The group is set after AutoWire, through the item's Toggle property; Setup then
            // hands the item its group and hair.
            item.Toggle.group = toggleGroup;
            item.Setup(hairGroup, hairs[i]);
            var choice = Wiring.Add<HairItemUI>("HairChoice" + (i + 1), choices);
            Wiring.Set(choice, "_icon", choice.gameObject.AddComponent<Image>());
            Wiring.Persist(choice.gameObject.AddComponent<Toggle>().onValueChanged, choice, "Select");
            // Without a preview, no SetHair listener is added to the choice's _onSelect.
            if (preview)
                Wiring.Persist((UnityEngine.Events.UnityEventBase)Wiring.Get(choice, "_onSelect"), preview, "SetHair");
            choice.Setup(hairs[i]);
        }

        // Friends: list (FriendPanel template with its invite button), finder (nickname field), duel invites.
        var multiplayer = Wiring.Add<MultiplayerManager>("MultiplayerManager", canvas);
        var friends = Wiring.Add<FriendListViewer>("FriendList", canvas);
        // The FriendPanel template is made with false and becomes friendPrefab. Its invite button
        // calls the template's own Invite, and multiplayerMenu points at the MultiplayerManager.
        var template = Wiring.Add<FriendPanel>("FriendPanel", friends.transform, false);
        template.multiplayerMenu = multiplayer;
        template.friendName = Label("FriendName", template.transform);
        template.inviteButton = Wiring.Button("InviteButton", template.transform, template, "Invite");
        template.inviteButtonText = Label("InviteButtonText", template.inviteButton.transform);
        friends.friendPrefab = template;
        friends.contentPanel = Wiring.Add<RectTransform>("FriendListContent", friends.transform);
        friends.loadingText = Label("FriendsLoading", friends.transform, "Loading...").gameObject;
        // MultiplayerManager and FriendFinder both use the same FriendListViewer.
        Wiring.Set(multiplayer, "_friendListViewer", friends);
        var finder = Wiring.Add<FriendFinder>("FriendFinder", canvas);
        // FriendFinder gets an Animator on its object. The OK button calls OnNicknameEntered.
        finder.gameObject.AddComponent<Animator>();
        finder.inputField = Wiring.Add<InputField>("NicknameInput", finder.transform);
        finder.errorMessage = Label("FriendError", finder.transform);
        finder.okButton = Wiring.Button("FriendOkButton", finder.transform, finder, "OnNicknameEntered");
        finder.viewer = friends;
    }

    /// <summary>
    /// A Text child whose text is set at once, empty unless given.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Wiring.Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Adds an Animator to the same object as the new component.
    /// </summary>
    static T Animated<T>(string name, Transform parent) where T : Component
    {
        var c = Wiring.Add<T>(name, parent);
        c.gameObject.AddComponent<Animator>();
        return c;
    }

    /// <summary>
    /// Resources.Load gives null for a missing path, so a missing sprite leaves a null entry in the
    /// sheet's array.
    /// </summary>
    static T Art<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    static NumberText Counter(string name, Transform parent)
    {
        // Each counter gets its own Text, the plain {0} format, speed 50 and acceleration 300. The
        // last Set returns the NumberText, which callers store.
        var number = Wiring.Add<NumberText>(name, parent);
        Wiring.Set(number, "_text", number.gameObject.AddComponent<Text>());
        Wiring.Set(number, "_format", "{0}");
        Wiring.Set(number, "_speed", 50f);
        return Wiring.Set(number, "_acceleration", 300f);
    }

    static Slider Volume(string name, string valueName, Transform parent, UIManager ui, string method)
    {
        // The slider is returned for the UIManager field, not its SliderText.
        var slider = Wiring.Add<Slider>(name, parent);
        Wiring.Persist(slider.onValueChanged, ui, method);
        Wiring.Set(Wiring.Add<SliderText>(valueName, slider.transform), "_mode", SliderText.mode.Percent).gameObject.AddComponent<Text>();
        return slider;
    }

    static Transform Skill(string name, Transform parent)
    {
        // Only the transform is returned; Cooldown reads the TouchButtonSpriteAnimator back from
        // it.
        return Wiring.Add<TouchButtonSpriteAnimator>(name, parent).transform;
    }

    /// <summary>A SkillCooldownUI under the button (fill image, lock, counter); returns the button's sprite animator.</summary>
    static TouchButtonSpriteAnimator Cooldown(Transform button, string prefix, ButtonPress press, SkillCooldownUI.mode mode)
    {
        // The cooldown object is named prefix plus Cooldown, as in Skill1Cooldown. Prefixed then
        // gives the children AutoWire adds the same prefix.
        var cooldown = Wiring.Add<SkillCooldownUI>(prefix + "Cooldown", button);
        Wiring.Set(cooldown, "_button", press);
        Wiring.Set(cooldown, "_mode", mode);
        Prefixed(cooldown, prefix);
        return button.GetComponent<TouchButtonSpriteAnimator>();
    }

    /// <summary>A list item (UIItem) with its toggle on itself, so `Name.OnPointerClick` picks it.</summary>
    static T Item<T>(string name, Transform parent) where T : UIItem
    {
        // Toggle and Image are added to the item object itself, not to a child.
        var item = Wiring.Add<T>(name, parent);
        Wiring.Set(item, "_toggle", item.gameObject.AddComponent<Toggle>());
        Wiring.Set(item, "_icon", item.gameObject.AddComponent<Image>());
        return item;
    }

    static EquipmentStatsDisplayer Stats(EquipmentStatsDisplayer stats)
    {
        // The strength label ends with a space. Colours are white for neutral, green for increment
        // and red for decrement, and the displayer is returned to the caller.
        Wiring.Set(stats, "_strenghtName", "Strength ");
        Wiring.Set(stats, "_neutralColor", Color.white);
        Wiring.Set(stats, "_incrementColor", new Color(0f, 1f, 0f));
        return Wiring.Set(stats, "_decremenetColor", Color.red);
    }

    /// <summary>AutoWire, then prefix the new children's names so they stay unique in the scene ("Health" -> "PlayerHealth").</summary>
    static T Prefixed<T>(T component, string prefix) where T : Component
    {
        // Only the children AutoWire adds are renamed: with 2 children before and 5 after, indexes
        // 2, 3 and 4 get the prefix while the first two keep their names. Names must not repeat
        // across the scene because Commands.Find picks objects by name.
        int before = component.transform.childCount;
        Wiring.AutoWire(component);
        for (int i = before; i < component.transform.childCount; i++)
            component.transform.GetChild(i).name = prefix + component.transform.GetChild(i).name;
        return component;
    }
}
