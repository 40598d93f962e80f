// Stand-in for UFE (the fighting engine): a fighter in a fight: its stats, input, walking, blocking,
// moves and their hits, damage and healing, and the skills (SpecialSkill) that live on it.
using System.Collections.Generic;
using UnityEngine;

public class ControlsScript : MonoBehaviour
{
    private class LiveSkill
    {
        public SpecialSkill source;
        public SpecialSkill instance;
    }

    private static readonly BasicMoves s_defaultBasicMoves = new BasicMoves();
    /// <summary>Fighters cannot walk closer than this (distance of their x positions).</summary>
    private const float MinDistance = 1f;
    /// <summary>Seconds after a hit during which the next hit adds to the defender's combo.</summary>
    private const float ComboWindow = 1f;
    private static readonly Color HealTextColor = new Color(0.3f, 1f, 0.3f);

    public CharacterInfo myInfo;
    public PhysicsScript myPhysicsScript;
    public MoveInfo currentMove;
    public PossibleStates currentState;
    public SubStates currentSubState;
    public float stunTime;
    public bool isBlocking;
    /// <summary>-1 while the opponent is to the right (facing right), 1 while it is to the left;
    /// -mirror is the forward direction of the horizontal axis.</summary>
    public int mirror = -1;
    public List<ProjectileMoveScript> projectiles = new List<ProjectileMoveScript>();
    /// <summary>Hits and damage of the combo this fighter is taking.</summary>
    public int comboHits;
    public float comboDamage;

    private MoveSetScript _moveSet;
    private EquipmentBase _equipmentBase;
    private ControlsScript _opponent;
    private readonly List<LiveSkill> _skills = new List<LiveSkill>();
    private InputReferences[] _inputReferences = new InputReferences[0];
    private readonly bool[] _pressed = new bool[6];
    private float _horizontal;
    private float _vertical;
    private float _blockDuration;
    private float _blockCooldown;
    private float _comboTimer;
    private float _lastDamage;
    private float _lastHeal;
    private HitBox _bodyHitBox;

    // Stats the game sets for the fight. ExtraDamage, Critical and CriticalMultiplier are read when
    // THIS fighter is hit (the game writes the attacker's values onto its opponent's script).
    public float Defense { get; set; }
    public float Critical { get; set; }
    public float CriticalMultiplier { get; set; }
    public float ExtraDamage { get; set; }
    /// <summary>Extra damage for the next hit taken only; cleared once that hit is dealt.</summary>
    public float ExtraTemporalDamage { get; set; }
    public float LifeSteal { get; set; }
    public float Cooldown { get; set; }
    /// <summary>1 makes the fighter immune to stun.</summary>
    public float StunResistance { get; set; }
    public float BonusDamageFlat { get; set; }
    public float BonusDamagePercent { get; set; }
    public float BonusDefenseFlat { get; set; }
    public float BonusDefensePercent { get; set; }

    /// <summary>Seconds left of the running block.</summary>
    public float BlockDuration
    {
        get { return _blockDuration; }
    }

    /// <summary>Seconds left before a new block can start.</summary>
    public float BlockCooldown
    {
        get { return _blockCooldown; }
    }

    public float LastDamage
    {
        get { return _lastDamage; }
    }

    public float LastHeal
    {
        get { return _lastHeal; }
    }

    public EquipmentBase EquipmentBase
    {
        get { return _equipmentBase; }
    }

    public MoveSetScript MoveSet
    {
        get { return _moveSet; }
    }

    public ControlsScript OpControlsScript
    {
        get { return _opponent; }
    }

    /// <summary>The skill instances living on this fighter.</summary>
    public SpecialSkill[] ActiveSkills
    {
        get
        {
            SpecialSkill[] skills = new SpecialSkill[_skills.Count];
            for (int i = 0; i < skills.Length; i++)
            {
                skills[i] = _skills[i].instance;
            }
            return skills;
        }
    }

    internal BasicMoves BasicMoves
    {
        get
        {
            if (myInfo && myInfo.moves != null && myInfo.moves.Length > 0 && myInfo.moves[0].basicMoves != null)
            {
                return myInfo.moves[0].basicMoves;
            }
            return s_defaultBasicMoves;
        }
    }

    internal void Setup(CharacterInfo info, PhysicsScript physics, MoveSetScript moveSet)
    {
        myInfo = info;
        myPhysicsScript = physics;
        _moveSet = moveSet;
        physics.Setup(this);
        moveSet.Setup(info);
        _equipmentBase = GetComponentInChildren<EquipmentBase>(true);
        CriticalMultiplier = UFE.config.criticalMultiplier;
        currentState = PossibleStates.Stand;
        currentSubState = SubStates.Resting;
        _inputReferences = new InputReferences[]
        {
            new InputReferences { inputType = InputType.HorizontalAxis, inputButtonName = "Horizontal" },
            new InputReferences { inputType = InputType.VerticalAxis, inputButtonName = "Vertical" },
            ButtonReference(ButtonPress.Button1),
            ButtonReference(ButtonPress.Button2),
            ButtonReference(ButtonPress.Button3),
            ButtonReference(ButtonPress.Button4),
            ButtonReference(ButtonPress.Button5)
        };
    }

    private static InputReferences ButtonReference(ButtonPress button)
    {
        return new InputReferences { inputType = InputType.Button, engineRelatedButton = button, inputButtonName = button.ToString() };
    }

    internal void SetOpponent(ControlsScript opponent)
    {
        _opponent = opponent;
        UpdateFacing();
    }

    /// <summary>The first attack move started by the button.</summary>
    internal MoveInfo FindMove(ButtonPress button)
    {
        if (!myInfo || myInfo.moves == null || myInfo.moves.Length == 0 || myInfo.moves[0].attackMoves == null)
        {
            return null;
        }
        foreach (MoveInfo move in myInfo.moves[0].attackMoves)
        {
            if (move && move.buttonExecution != null && move.buttonExecution.Length > 0 && move.buttonExecution[0] == button)
            {
                return move;
            }
        }
        return null;
    }

    #region Fight step

    internal void FightStep(float dt)
    {
        UpdateFacing();
        _moveSet.Step(dt);
        myPhysicsScript.Step(dt);

        if (isBlocking)
        {
            _blockDuration -= dt;
            if (_blockDuration <= 0f)
            {
                _blockDuration = 0f;
                isBlocking = false;
                _blockCooldown = UFE.config.blockOptions.blockCooldown;
            }
        }
        else if (_blockCooldown > 0f)
        {
            _blockCooldown = System.Math.Max(0f, _blockCooldown - dt);
        }

        if (_comboTimer > 0f)
        {
            _comboTimer -= dt;
            if (_comboTimer <= 0f)
            {
                comboHits = 0;
                comboDamage = 0f;
            }
        }

        if (stunTime > 0f)
        {
            stunTime = System.Math.Max(0f, stunTime - dt);
        }

        TickSkills(dt);
        currentSubState = stunTime > 0f ? SubStates.Stunned : SubStates.Resting;
        if (_equipmentBase)
        {
            _equipmentBase.DoFixedUpdate();
        }
        if (!UFE.IsFighting)
        {
            return;
        }

        ReadInputs();

        if (stunTime > 0f || currentState == PossibleStates.Down)
        {
            myPhysicsScript.SetMoveDirection(0f);
            return;
        }

        if (currentMove)
        {
            AdvanceMove();
            if (currentMove && currentMove.allowMovement)
            {
                Walk(dt);
            }
            else
            {
                myPhysicsScript.SetMoveDirection(0f);
            }
            return;
        }

        if (isBlocking)
        {
            myPhysicsScript.SetMoveDirection(0f);
            return;
        }

        if (_pressed[(int)ButtonPress.Button4] && BasicMoves.blockEnabled && _blockCooldown <= 0f && myPhysicsScript.IsGrounded())
        {
            isBlocking = true;
            _blockDuration = System.Math.Max(UFE.config.blockOptions.blockDuration, Time.fixedDeltaTime);
            myPhysicsScript.SetMoveDirection(0f);
            return;
        }

        ButtonPress[] attackButtons = { ButtonPress.Button1, ButtonPress.Button2, ButtonPress.Button3, ButtonPress.Button5 };
        foreach (ButtonPress button in attackButtons)
        {
            if (!_pressed[(int)button])
            {
                continue;
            }
            MoveInfo move = FindMove(button);
            if (move && IsAvailable(move))
            {
                StartMove(move);
                return;
            }
        }

        Walk(dt);
        if (_vertical > 0.5f && myPhysicsScript.CanJump)
        {
            myPhysicsScript.Jump(myInfo.jumpForce);
        }
    }

    internal void UpdateFacing()
    {
        if (!_opponent)
        {
            return;
        }
        float x = transform.position.x;
        float opponentX = _opponent.transform.position.x;
        if (x < opponentX)
        {
            mirror = -1;
        }
        else if (x > opponentX)
        {
            mirror = 1;
        }
    }

    private void ReadInputs()
    {
        _horizontal = 0f;
        _vertical = 0f;
        System.Array.Clear(_pressed, 0, _pressed.Length);
        List<InputReferences> pressed = null;
        foreach (InputReferences reference in _inputReferences)
        {
            InputEvents input = UFE.PollInput(myInfo.playerNum, reference);
            if (reference.inputType == InputType.HorizontalAxis)
            {
                _horizontal = input.axisRaw;
            }
            else if (reference.inputType == InputType.VerticalAxis)
            {
                _vertical = input.axisRaw;
            }
            else if (input.button)
            {
                _pressed[(int)reference.engineRelatedButton] = true;
                if (pressed == null)
                {
                    pressed = new List<InputReferences>();
                }
                pressed.Add(reference);
            }
        }

        if (pressed != null)
        {
            UFE.RaiseInput(pressed.ToArray(), myInfo.playerNum);
        }
    }

    private void Walk(float dt)
    {
        float direction = _horizontal > 0.1f ? 1f : (_horizontal < -0.1f ? -1f : 0f);
        myPhysicsScript.SetMoveDirection(direction * -mirror);
        if (direction == 0f || !BasicMoves.moveEnabled)
        {
            return;
        }

        Vector3 position = transform.position;
        float x = position.x + direction * myInfo.walkSpeed * dt;
        if (_opponent)
        {
            // Fighters do not walk through each other.
            float opponentX = _opponent.transform.position.x;
            float oldDistance = System.Math.Abs(position.x - opponentX);
            float newDistance = System.Math.Abs(x - opponentX);
            if (newDistance < oldDistance && newDistance < MinDistance)
            {
                x = oldDistance > MinDistance ? opponentX + System.Math.Sign(position.x - opponentX) * MinDistance : position.x;
            }
        }
        position.x = UFE.ClampToStage(x);
        transform.position = position;
    }

    /// <summary>Same rule as the game's AI: attacks left, gauge and cooldown.</summary>
    private bool IsAvailable(MoveInfo move)
    {
        if (move.consumeAttacks && !_moveSet.CanAttack)
        {
            return false;
        }
        float required = move.gaugeRequired / 100f;
        float gauge = myInfo.maxGaugePoints > 0f ? myInfo.currentGaugePoints / myInfo.maxGaugePoints : 0f;
        if (required != 0f && required > gauge)
        {
            return false;
        }
        return move.cooldown == 0f || _moveSet.GetMoveCooldown(move.moveName) <= 0f;
    }

    private void StartMove(MoveInfo move)
    {
        currentMove = move;
        move.currentFrame = 0;
        _moveSet.StartCooldown(move, Cooldown);
        if (move.consumeAttacks)
        {
            _moveSet.ConsumeAttack();
        }
        if (move.gaugeUsage > 0f)
        {
            AddGauge(-move.gaugeUsage / 100f * myInfo.maxGaugePoints);
        }
        myPhysicsScript.SetMoveDirection(0f);
        UFE.RaiseMove(move, myInfo);
        if (currentMove == move)
        {
            ProcessMoveFrame(move);
        }
    }

    private void AdvanceMove()
    {
        MoveInfo move = currentMove;
        move.currentFrame++;
        if (move.currentFrame >= move.totalFrames)
        {
            EndMove();
            return;
        }
        ProcessMoveFrame(move);
    }

    private void ProcessMoveFrame(MoveInfo move)
    {
        if (move.currentFrame == move.hitFrame && _opponent && _opponent.currentState != PossibleStates.Down)
        {
            Vector2 distance = (Vector2)(_opponent.transform.position - transform.position);
            if (distance.magnitude <= move.reach)
            {
                _opponent.TakeHit(this, move, move.damage);
            }
        }

        if (currentMove != move || !UFE.IsFighting || move.projectiles == null)
        {
            return;
        }
        foreach (Projectile projectile in move.projectiles)
        {
            if (projectile != null && projectile.castingFrame == move.currentFrame)
            {
                FireProjectile(move, projectile);
            }
        }
    }

    /// <summary>Ends the running move, raising OnMove(null).</summary>
    internal void EndMove()
    {
        if (!currentMove)
        {
            return;
        }
        currentMove = null;
        UFE.RaiseMove(null, myInfo);
    }

    private void FireProjectile(MoveInfo move, Projectile data)
    {
        if (!data.projectilePrefab)
        {
            return;
        }

        Vector3 origin = _equipmentBase ? _equipmentBase.Center : transform.position;
        ProjectileMoveScript projectile;
        if (GameManager.Instance)
        {
            projectile = GameManager.Instance.SpawnProjectile(data.projectilePrefab, origin, Quaternion.identity);
        }
        else
        {
            projectile = Instantiate(data.projectilePrefab, origin, Quaternion.identity).AddComponent<ProjectileMoveScript>();
        }
        projectile.Launch(this, move, data, -mirror);
        projectiles.Add(projectile);
    }

    #endregion

    #region Hits, damage and healing

    /// <summary>
    /// A hit of the attacker's move lands on this fighter. Blocked (unless the move is a block
    /// breaker): OnBlock and blockDamageFactor of the damage. Otherwise: OnPreHit,
    /// OnBeforeLifePointsChange, the damage, OnHit, OnLifePointsChange, life steal, damage text,
    /// combo alert, and the K.O. when life is gone.
    /// </summary>
    internal void TakeHit(ControlsScript attacker, MoveInfo move, float baseDamage)
    {
        HitBox hitBox = BodyHitBox();
        bool blockBreaker = move.bananaAIData != null && move.bananaAIData.BlockBreaker;
        if (isBlocking && !blockBreaker)
        {
            UFE.RaiseBlock(hitBox, move, attacker.myInfo);
            float chip = baseDamage * UFE.config.blockOptions.blockDamageFactor;
            if (chip > 0f)
            {
                DamageMe(chip, true, false);
            }
            return;
        }

        UFE.RaisePreHit(hitBox, move, attacker.myInfo);
        if (!UFE.IsFighting)
        {
            return;
        }
        UFE.RaiseBeforeLifePointsChange(myInfo.currentLifePoints, myInfo);
        bool critical;
        float damage = IncomingDamage(baseDamage, out critical);
        ExtraTemporalDamage = 0f;
        LoseLife(damage, false);
        float dealt = _lastDamage;

        comboHits++;
        comboDamage += dealt;
        _comboTimer = ComboWindow;
        float stun = move.hitStun * (1f - StunResistance);
        if (stun > 0f)
        {
            stunTime = System.Math.Max(stunTime, stun);
            currentSubState = SubStates.Stunned;
            EndMove();
        }
        if (move.pushForce > 0f && !myPhysicsScript.UseFullWeight)
        {
            Vector3 position = transform.position;
            float away = position.x >= attacker.transform.position.x ? 1f : -1f;
            position.x = UFE.ClampToStage(position.x + away * move.pushForce);
            transform.position = position;
        }
        attacker.AddGauge(move.gaugeGain);

        UFE.RaiseHit(hitBox, move, attacker.myInfo);
        UFE.RaiseLifePointsChange(myInfo.currentLifePoints, myInfo);
        if (attacker.LifeSteal > 0f && dealt > 0f)
        {
            attacker.HealMe(dealt * attacker.LifeSteal);
        }

        // A critical hit's text ends in "!"; from the second hit on, the combo alert shows the counters.
        attacker.ShowDamageText(_equipmentBase ? _equipmentBase.Center : transform.position, (int)dealt,
            critical ? "!" : string.Empty, 0);
        if (comboHits >= 2)
        {
            UFE.RaiseAlert("%combo%", attacker.myInfo);
        }
        if (myInfo.currentLifePoints <= 0f)
        {
            DeathHit();
        }
    }

    /// <summary>Damage a hit deals to this fighter: base + ExtraDamage + ExtraTemporalDamage +
    /// BonusDamageFlat, times 1 + BonusDamagePercent, times CriticalMultiplier on a critical roll
    /// (chance Critical), then reduced by the defense.</summary>
    private float IncomingDamage(float baseDamage, out bool critical)
    {
        float damage = baseDamage + ExtraDamage + ExtraTemporalDamage + BonusDamageFlat;
        damage *= 1f + BonusDamagePercent;
        critical = Critical > 0f && UFE.Random.NextDouble() < Critical;
        if (critical)
        {
            damage *= CriticalMultiplier;
        }
        return ApplyDefense(System.Math.Max(0f, damage));
    }

    /// <summary>Defense d = (Defense + BonusDefenseFlat) * (1 + BonusDefensePercent) scales damage by
    /// 100 / (100 + d).</summary>
    private float ApplyDefense(float damage)
    {
        float defense = (Defense + BonusDefenseFlat) * (1f + BonusDefensePercent);
        if (defense <= 0f)
        {
            return damage;
        }
        return damage * 100f / (100f + defense);
    }

    private void LoseLife(float damage, bool doesntKill)
    {
        float before = myInfo.currentLifePoints;
        float after = before - System.Math.Max(0f, damage);
        if (doesntKill && after < 1f)
        {
            after = System.Math.Min(before, 1f);
        }
        if (after < 0f)
        {
            after = 0f;
        }
        myInfo.currentLifePoints = after;
        _lastDamage = before - after;
    }

    /// <summary>Takes damage outside a hit (skills). Returns whether life reached 0; the K.O. follows
    /// through DeathHit (or at the end of the step).</summary>
    public bool DamageMe(float damage, bool doesntKill, bool ignoreDefense)
    {
        UFE.RaiseBeforeLifePointsChange(myInfo.currentLifePoints, myInfo);
        LoseLife(ignoreDefense ? damage : ApplyDefense(damage), doesntKill);
        UFE.RaiseLifePointsChange(myInfo.currentLifePoints, myInfo);
        return myInfo.currentLifePoints <= 0f;
    }

    /// <summary>The fatal blow: K.O. of this fighter (once).</summary>
    public void DeathHit()
    {
        UFE.KnockOut(this);
    }

    /// <summary>Heals up to the maximum life; skills get OnHeal, then OnLifePointsChange is raised.</summary>
    public void HealMe(float amount)
    {
        float before = myInfo.currentLifePoints;
        float after = System.Math.Min(myInfo.lifePoints, before + System.Math.Max(0f, amount));
        myInfo.currentLifePoints = System.Math.Max(before, after);
        _lastHeal = myInfo.currentLifePoints - before;
        foreach (LiveSkill skill in _skills.ToArray())
        {
            skill.instance.OnHeal();
        }
        UFE.RaiseLifePointsChange(myInfo.currentLifePoints, myInfo);
    }

    public void AddGauge(float gaugeGain)
    {
        myInfo.currentGaugePoints = Mathf.Clamp(myInfo.currentGaugePoints + gaugeGain, 0f, myInfo.maxGaugePoints);
    }

    /// <summary>Type 0 shows in the damage colour, 1 in the heal colour.</summary>
    public void ShowDamageText(Vector3 position, int damage, string text, int type)
    {
        ShowText(position, damage + text, type);
    }

    public void ShowHealText(Vector3 position, int heal, int type)
    {
        ShowText(position, heal.ToString(), type);
    }

    private void ShowText(Vector3 position, string text, int type)
    {
        if (!GameManager.Instance)
        {
            return;
        }
        FloatingText floatingText = GameManager.Instance.GetDamageText();
        if (!floatingText)
        {
            return;
        }
        Vector2 screenPosition = Camera.main ? (Vector2)Camera.main.WorldToScreenPoint(position) : (Vector2)position;
        floatingText.SetText(text, screenPosition, type == 1 ? HealTextColor : UFE.config.gameGUI.damageTextColor, 1f);
    }

    private HitBox BodyHitBox()
    {
        HitBoxesScript hitBoxes = GetComponentInChildren<HitBoxesScript>();
        if (hitBoxes && hitBoxes.hitBoxes != null)
        {
            foreach (HitBox hitBox in hitBoxes.hitBoxes)
            {
                if (hitBox != null && hitBox.position)
                {
                    return hitBox;
                }
            }
        }
        if (_bodyHitBox == null)
        {
            _bodyHitBox = new HitBox { position = transform, radius = 0.5f };
        }
        return _bodyHitBox;
    }

    #endregion

    #region Skills

    /// <summary>
    /// Casts an instance of the skill asset on this fighter. A repeat cast of an asset already live
    /// here is merged by its OverrideMethod: Reset restarts the live one's duration, Add extends it
    /// by Duration, None casts a separate instance.
    /// </summary>
    public void AddSkillInstance(SpecialSkill skill, ControlsScript caster)
    {
        if (!skill)
        {
            return;
        }

        foreach (LiveSkill live in _skills)
        {
            if (live.source != skill)
            {
                continue;
            }
            if (live.instance.OverrideMethod == SpecialSkill.overrideMethod.Reset)
            {
                live.instance.ResetDuration();
                return;
            }
            if (live.instance.OverrideMethod == SpecialSkill.overrideMethod.Add)
            {
                live.instance.DurationLeft += live.instance.Duration;
                return;
            }
            break;
        }

        SpecialSkill instance = Instantiate(skill);
        instance.name = skill.name;
        _skills.Add(new LiveSkill { source = skill, instance = instance });
        instance.Cast(this, caster);
    }

    public void AddSkillInstances(SpecialSkill[] skills, ControlsScript caster)
    {
        if (skills == null)
        {
            return;
        }
        foreach (SpecialSkill skill in skills)
        {
            AddSkillInstance(skill, caster);
        }
    }

    /// <summary>Each live skill's UpdateCycle, then its duration counts down (unless Forever) and it
    /// vanishes at 0.</summary>
    private void TickSkills(float dt)
    {
        foreach (LiveSkill live in _skills.ToArray())
        {
            if (!_skills.Contains(live))
            {
                continue;
            }
            live.instance.UpdateCycle();
            if (live.instance.Forever)
            {
                continue;
            }
            live.instance.DurationLeft -= dt;
            if (live.instance.DurationLeft <= 0f)
            {
                _skills.Remove(live);
                live.instance.Vanish();
            }
        }
    }

    public void SpecialSkillsHitConfirm(MoveInfo move)
    {
        foreach (LiveSkill live in _skills.ToArray())
        {
            live.instance.OnHitConfirm();
        }
    }

    public void SpecialSkillsPreHitConfirm(MoveInfo move)
    {
        foreach (LiveSkill live in _skills.ToArray())
        {
            live.instance.OnPreHitConfirm();
        }
    }

    public void SpecialSkillsOnDamage()
    {
        foreach (LiveSkill live in _skills.ToArray())
        {
            live.instance.OnDamage();
        }
    }

    public void SpecialSkillsOnPreDamage()
    {
        foreach (LiveSkill live in _skills.ToArray())
        {
            live.instance.OnPreDamage();
        }
    }

    public void SpecialSkillsOnPreDamageEnemy()
    {
        foreach (LiveSkill live in _skills.ToArray())
        {
            live.instance.OnPreDamageEnemy();
        }
    }

    #endregion
}
