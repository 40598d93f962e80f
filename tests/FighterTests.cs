/*
 * Drives a new Swordsman into a level 1 fight through Flows and checks fighter behaviour from
 * outside: how the opponent's AI approaches and picks moves, skills and curses cast by moves or
 * added directly, and the gear, colours and materials on both fighters. Player and Opponent fetch
 * the control scripts of slots 1 and 2 afresh on every use. Most tests call StartFight with the
 * opponent's AI off, so only the test's own commands and casts change the fighters. Timed checks
 * advance the game with "wait" commands, so each assertion depends on the seconds run before it.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Fighter AI, skills and curses, gear on characters.</summary>
public class FighterTests : GameTest
{
    private static ControlsScript Player
    {
        get { return UFE.GetControlsScript(1); }
    }

    private static ControlsScript Opponent
    {
        get { return UFE.GetControlsScript(2); }
    }

    /// <summary>Level 1 fight of a new Swordsman; with passive set the opponent's AI is switched off.</summary>
    private static void StartFight(bool passive = true)
    {
        Flows.NewGameToMap();
        Flows.StartLevelFight(1);
        if (passive)
        {
            // With no AI the opponent neither moves nor draws random numbers, so timed checks on
            // stats, life and position see only what the test caused.
            UFE.GetController(2).SetAIController(2, AIEngine.None);
        }
    }

    private static bool Has(ControlsScript fighter, string skill)
    {
        // Matches by asset name, so any active instance of a skill with that name counts.
        return Array.Exists(fighter.ActiveSkills, s => s.name == skill);
    }

    private static SpecialSkill Skill(string name)
    {
        // Resources.Load returns null when no asset has that path.
        return Resources.Load<SpecialSkill>("Skills/" + name);
    }

    private static Color SlotColor(EquipmentSlot slot)
    {
        // Reads the colour property the gear tints, on the first child renderer; Renderer.material
        // returns that renderer's own material instance, created on first access.
        return slot.GetComponentInChildren<Renderer>().material.GetColor("_NewColor");
    }

    [Fact]
    public void BananaAIWalksUpToTheIdlePlayerAndHitsIt()
    {
        // The AI stays on, so the opponent has to close the distance itself.
        StartFight(false);
        Assert.IsType<BananaAI>(UFE.GetController(2).cpuController);
        float start = Opponent.transform.position.x;
        Flows.Until(() => Player.comboHits > 0, 20, "a hit by the AI");
        // The opponent must have moved more than one unit towards lower x before its first hit
        // landed.
        Assert.True(Opponent.transform.position.x < start - 1f);

        // With no move on an attack button the AI has no attack to choose, and still runs.
        Opponent.myInfo.moves[0].attackMoves = new MoveInfo[0];
        ((BananaAI)UFE.GetController(2).cpuController).UFE_OnGameBegin(null, null, null);
        // ErrorsOf captures standard error, where any exception from the AI during that second
        // would be written.
        Assert.DoesNotContain("Exception", ErrorsOf("wait 1"));
    }

    /// <summary>Swordsman moves: Slash (Button1, uses an attack), Whirl (Button2, uses an attack,
    /// cooldown 4), Guard (Button3, cooldown 6), Ultra (Button5, needs the full gauge).</summary>
    [Fact]
    public void BananaAIMoveIsAvailableOnlyWithAttacksLeftEnoughGaugeAndNoCooldown()
    {
        StartFight();
        MoveInfo[] moves = Player.myInfo.moves[0].attackMoves;
        BananaAI.MoveData slash = new BananaAI.MoveData(moves[0], ButtonPress.Button1);
        BananaAI.MoveData whirl = new BananaAI.MoveData(moves[1], ButtonPress.Button2);
        BananaAI.MoveData guard = new BananaAI.MoveData(moves[2], ButtonPress.Button3);
        BananaAI.MoveData ultra = new BananaAI.MoveData(moves[3], ButtonPress.Button5);
        Assert.True(slash.Available(Player));
        Assert.True(guard.Available(Player));
        Assert.False(ultra.Available(Player));
        // At 99 % of the maximum Ultra is still unavailable, so only a full gauge counts.
        Player.myInfo.currentGaugePoints = Player.myInfo.maxGaugePoints * 0.99f;
        Assert.False(ultra.Available(Player));
        Player.myInfo.currentGaugePoints = Player.myInfo.maxGaugePoints;
        Assert.True(ultra.Available(Player));

        Run("press Button3", "wait 0.5");
        // Guard's cooldown starts when it is used; Whirl is a different move with its own cooldown
        // at zero, so it stays available.
        Assert.True(Player.MoveSet.GetMoveCooldown(moves[2].moveName) > 0f);
        Assert.False(guard.Available(Player));
        Assert.True(whirl.Available(Player));

        // Slash is pressed every half second until the move set reports no attacks left, for at
        // most 5 s.
        Flows.Until(() => !Player.MoveSet.CanAttack, 5, "attacks used up", "press Button1");
        Assert.False(slash.Available(Player));
        Assert.False(whirl.Available(Player));
        // Ultra uses no attack, and the gauge set to full above still holds, so it remains
        // available once the attacking moves are out.
        Assert.True(ultra.Available(Player));
    }

    /// <summary>Whirl casts Rage on the mover at frame 0 and Bleed on the opponent at frame 10;
    /// Bleed's first tick passes Burn on.</summary>
    [Fact]
    public void MoveCastsItsAbilityOnTheMoverAndItsCurseOnTheOpponentAtTheirFrames()
    {
        StartFight();
        // After 0.1 s frame 0 has passed but frame 10 has not, so Rage is on and Bleed is not yet.
        Run("press Button2", "wait 0.1");
        Assert.True(Has(Player, "Rage"));
        Assert.False(Has(Opponent, "Bleed"));
        Run("wait 0.2");
        // After 0.3 s in all, frame 10 has passed; the drop in life shows that Bleed's first tick
        // also did damage.
        Assert.True(Has(Opponent, "Bleed"));
        Assert.True(Has(Opponent, "Burn"));
        Assert.True(Opponent.myInfo.currentLifePoints < Opponent.myInfo.lifePoints);
    }

    /// <summary>
    /// Rage (Damage +5 and +10 % on the opponent's script, 5 s), ArmorUp (Armor +10 and twice +25 %,
    /// effect, 4 s), Poison (15 % of the target's ExtraDamage every second, 4 s).
    /// </summary>
    [Fact]
    public void StatSkillsAddOnCastAndTakeBackOnVanishWhileDamageOverTimeTicks()
    {
        StartFight();
        // Baselines are read before the casts, so each check is against a difference and holds
        // whatever bonuses the fighters start with.
        float damageFlat = Opponent.BonusDamageFlat, damagePercent = Opponent.BonusDamagePercent;
        float defenseFlat = Player.BonusDefenseFlat, defensePercent = Player.BonusDefensePercent;
        float life = Opponent.myInfo.currentLifePoints;
        Player.AddSkillInstance(Skill("Rage"), Player);
        Player.AddSkillInstance(Skill("ArmorUp"), Player);
        Opponent.AddSkillInstance(Skill("Poison"), Player);
        Assert.Equal(damageFlat + 5f, Opponent.BonusDamageFlat, 4);
        Assert.Equal(damagePercent + 0.1f, Opponent.BonusDamagePercent, 4);
        Assert.Equal(defenseFlat + 10f, Player.BonusDefenseFlat, 4);
        // ArmorUp's two +25 % parts add up to the +0.5 checked here.
        Assert.Equal(defensePercent + 0.5f, Player.BonusDefensePercent, 4);
        Assert.True(Flows.Shows("ArmorUp(Clone)"));

        Run("wait 2.5");
        // Three Poison ticks have landed by 2.5 s, each 0.15 × ExtraDamage; with ExtraDamage 10,
        // for example, life would sit 4.5 below its start.
        Assert.Equal(life - 3 * 0.15f * Opponent.ExtraDamage, Opponent.myInfo.currentLifePoints, 3);
        // At 5.5 s all three skills (4 and 5 s long) have ended, so every bonus must be back
        // exactly at its baseline.
        Run("wait 3");
        Assert.Equal(damageFlat, Opponent.BonusDamageFlat, 4);
        Assert.Equal(damagePercent, Opponent.BonusDamagePercent, 4);
        Assert.Equal(defenseFlat, Player.BonusDefenseFlat, 4);
        Assert.Equal(defensePercent, Player.BonusDefensePercent, 4);
        Assert.False(Flows.Shows("ArmorUp(Clone)"));
        Assert.False(Has(Opponent, "Poison"));
        life = Opponent.myInfo.currentLifePoints;
        // A further second with no loss of life shows that Poison stopped ticking when it ended.
        Run("wait 1");
        Assert.Equal(life, Opponent.myInfo.currentLifePoints);
    }

    /// <summary>Freeze (2 s) stuns and keeps FrostTint (2 s) on the target's gear, and a teleport leaves the stunned
    /// target in place; a stun-immune target is spared.</summary>
    [Fact]
    public void FreezeCurseHoldsTheTargetThenRestoresItAndSparesStunImmuneTargets()
    {
        StartFight();
        // The helmet of player 2, who is the target of Freeze.
        EquipmentSlot helmet = GameManager.Instance.EquipBasePlayer2.Helmet;
        Color color = SlotColor(helmet);
        Opponent.AddSkillInstance(Skill("Freeze"), Player);
        Run("wait 1");
        // While frozen, stunTime is held far above Freeze's 2 s.
        Assert.True(Opponent.stunTime > 100f);
        Assert.Equal(SubStates.Stunned, Opponent.currentSubState);
        Assert.True(Flows.Shows("Frozen(Clone)"));
        Assert.NotEqual(color, SlotColor(helmet));
        // Blink cast on the frozen opponent leaves it where it stands.
        Vector3 frozenAt = Opponent.transform.position;
        Opponent.AddSkillInstance(Skill("Blink"), Player);
        Assert.Equal(frozenAt, Opponent.transform.position);

        Run("wait 1.5");
        // At 2.5 s the stun has run down to under 0.2 s left and the Frozen effect is gone.
        Assert.True(Opponent.stunTime < 0.2f);
        Assert.False(Flows.Shows("Frozen(Clone)"));
        Run("wait 2.5");
        // At 5 s the target is Resting again and FrostTint has ended, so the helmet has the colour
        // read before the cast.
        Assert.Equal(SubStates.Resting, Opponent.currentSubState);
        Assert.Equal(color, SlotColor(helmet));

        // With full stun resistance Freeze neither stuns nor applies its tint.
        Opponent.StunResistance = 1f;
        Opponent.AddSkillInstance(Skill("Freeze"), Player);
        Run("wait 0.5");
        Assert.Equal(0f, Opponent.stunTime);
        Assert.False(Has(Opponent, "FrostTint"));
    }

    /// <summary>The fight wears the saved gear, colours, hair and skin; faces follow the fight.</summary>
    [Fact]
    public void FightersWearTheirGearColoursHairSkinAndFace()
    {
        Flows.NewGameToMap();
        // Hair is changed on the save between map and fight, and the fight picks it up when it
        // builds the fighters.
        GameData save = SaveManager.Instance.GameData;
        save.Hair = 1;
        Flows.StartLevelFight(1);
        EquipmentBase gear = GameManager.Instance.EquipBasePlayer1;
        // These are the same instances, not copies: the fighter's slots point at the save's
        // equipment data.
        Assert.Same(save.RightWeaponEquipment, gear.RightWeapon.EquipmentData);
        Assert.Same(save.HelmetEquipment, gear.Helmet.EquipmentData);
        // Entry 2 of the saved colours tints the right weapon.
        Assert.Equal(save.EquipmentColor[2].Color, SlotColor(gear.RightWeapon));
        Renderer hair = gear.transform.Find("Body/Head/Hair").GetComponentInChildren<Renderer>();
        // Instantiated objects take the asset's name plus "(Clone)", so this checks which hair
        // style was built.
        Assert.Equal(SaveManager.Instance.Database.HairStyles[1].Visual.LoadAsset().name + "(Clone)", hair.gameObject.name);
        Assert.Equal(save.HairColor.Color, hair.material.GetColor("_NewColor"));
        Assert.Equal(save.Skin.Color, gear.transform.Find("Body").GetComponent<Renderer>().material.GetColor("_NewColor2"));
        MapPoint.MapPointInfo level = GameManager.Instance.CurrentLevel;
        // The opponent's weapon comes from the current level's data, not from the save.
        Assert.Same(level.RightWeapon, GameManager.Instance.EquipBasePlayer2.RightWeapon.EquipmentData);

        // Damage far above any life total knocks the opponent out, and 0.1 s later its face
        // texture has switched.
        Opponent.DamageMe(100000f, false, true);
        Run("wait 0.1");
        Renderer face = GameManager.Instance.EquipBasePlayer2.Face.GetComponent<Renderer>();
        Assert.Equal("Dead", face.material.mainTexture.name);
    }

    /// <summary>Default Swordsman gear: Helmet1 (20 health, 2 armor), Shield1 (10, 5), Sword1 (5 damage),
    /// Armor1 (40, 4), no accessory; each level adds GameSetup's 5 health, 1 damage, 1 armor.</summary>
    [Fact]
    public void GearSumsFollowItemsAndLevelsAndTintsAndMaterialsReset()
    {
        StartFight();
        EquipmentBase gear = GameManager.Instance.EquipBasePlayer1;
        // Totals at level 0: life 20 + 10 + 40 = 70, damage 5, armor 2 + 5 + 4 = 11.
        Assert.Equal(new[] { 70f, 5f, 11f }, new[] { gear.OveralLife, gear.OveralDamage, gear.OveralArmor });
        // Weapon level 2 adds 2 × (5 health, 1 damage, 1 armor), giving 80, 7 and 13.
        gear.RightWeapon.SetLevel(2);
        Assert.Equal(new[] { 80f, 7f, 13f }, new[] { gear.OveralLife, gear.OveralDamage, gear.OveralArmor });

        Renderer skin = gear.transform.Find("Body").GetComponent<Renderer>();
        Color skinColor = skin.material.GetColor("_NewColor2");
        Color weaponColor = SlotColor(gear.RightWeapon);
        // Tint covers gear and skin alike; ResetTint returns each one to the colour read before
        // the tint.
        gear.Tint(Color.red, 0.5f);
        Assert.Equal(Color.red, SlotColor(gear.RightWeapon));
        Assert.Equal(Color.red, skin.material.GetColor("_NewColor2"));
        gear.ResetTint();
        Assert.Equal(weaponColor, SlotColor(gear.RightWeapon));
        Assert.Equal(skinColor, skin.material.GetColor("_NewColor2"));

        Renderer weapon = gear.RightWeapon.GetComponentInChildren<Renderer>();
        // The comparison uses sharedMaterial, the reference that SetMaterial swaps and
        // ResetMaterial puts back.
        Material own = weapon.sharedMaterial;
        Material ice = Resources.Load<Material>("Art/Materials/Ice");
        gear.SetMaterial(ice);
        Assert.Same(ice, weapon.sharedMaterial);
        gear.ResetMaterial();
        Assert.Same(own, weapon.sharedMaterial);

        // Emptied slots contribute nothing, so all three totals fall to zero.
        gear.ClearEquipment();
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { gear.OveralLife, gear.OveralDamage, gear.OveralArmor });
    }
}
