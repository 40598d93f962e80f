/*
 * Drives a CPU-controlled fighter by answering the engine's input polls with synthetic presses. On
 * game begin it binds to this player's ControlsScript and sorts the first move set's attacks into
 * four slots by their first button. Each FixedUpdate measures the opponent, flags incoming
 * projectiles and hits, classifies the case, and fills a pool of candidate solutions, from which
 * ChoseSolution draws one at random when the decision timer runs out. ReadInput turns the chosen
 * solution into axis values and button presses, and ChooseMove clears it once the picked attack's
 * button is pressed. SetBehaviour must supply the tuning data before the game begins, since
 * ResetData and FixedUpdate do nothing without it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BananaAI : AbstractInputController
{
    /// <summary>
    /// Opponent-facing case that FixedUpdate derives each frame; AttackingEnemy is set only by the
    /// offensive branch and falls back to None when that branch leaves the pool empty.
    /// </summary>
    public enum situation
    {
        None = 0,
        EnemyAttacking = 1,
        EnemyJumping = 2,
        AttackingEnemy = 3
    }

    /// <summary>
    /// Threat level: GoingToGetHurt when a projectile or hit is predicted to reach the fighter,
    /// GettingHurt while the fighter is stunned; the stun test is written after the threat test, so
    /// it wins when both hold.
    /// </summary>
    public enum subSituation
    {
        None = 0,
        GoingToGetHurt = 1,
        GettingHurt = 2
    }

    /// <summary>
    /// Candidate responses. Each maps in ReadInput to a held input pattern or to an attack picked
    /// by ChooseMove; Counter, CounterInvincible, BlockBreak and Teleport differ only in which move
    /// flag ChooseMove requires.
    /// </summary>
    public enum solution
    {
        None = 0,
        Block = 1,
        Jump = 2,
        JumpForward = 3,
        JumpBackward = 4,
        Teleport = 5,
        Counter = 6,
        CounterInvincible = 7,
        WalkForward = 8,
        BlockBreak = 9,
        WalkBackward = 10
    }
    /// <summary>
    /// Pairs an attack with the button that starts it; ChooseMove presses that button when the
    /// engine polls it.
    /// </summary>
    [System.Serializable]
    public class MoveData
    {
        private MoveInfo _moveInfo;
        private ButtonPress _button;

        public MoveData(MoveInfo moveinfo, ButtonPress button)
        {
            _moveInfo = moveinfo;
            _button = button;
        }

        public MoveInfo MoveInfo
        {
            get
            {
                return _moveInfo;
            }
        }
        public ButtonPress Button
        {
            get
            {
                return _button;
            }
        }

        /// <summary>
        /// A move is usable only if there is one, it can attack, the gauge covers its cost and its
        /// cooldown has run out. A gaugeRequired of 0 skips the gauge test and a cooldown of 0 skips
        /// the cooldown test.
        /// </summary>
        public bool Available(ControlsScript control)
        {
            if (!MoveInfo || (MoveInfo.consumeAttacks && !control.MoveSet.CanAttack))
            {
                return false;
            }
            // With 30 of 100 gauge points the ratio is 0.3, so a move with gaugeRequired 50 (0.5)
            // fails and one with 25 (0.25) passes.
            float charMeterAmountPercentage = control.myInfo.currentGaugePoints / control.myInfo.maxGaugePoints;
            float moveGaugeAmountPercentage = MoveInfo.gaugeRequired / 100f;
            if (moveGaugeAmountPercentage <= charMeterAmountPercentage || moveGaugeAmountPercentage == 0)
            {
                // The remaining cooldown is looked up in the move set by the move's name.
                if (control.MoveSet.GetMoveCooldown(MoveInfo.moveName) <= 0f ||
                    MoveInfo.cooldown == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Tuning data set through SetBehaviour; every frequency, latency, duration and threshold used
    /// below is read from it.
    /// </summary>
    private BananaAIData _behaviour;

    private BananaAI.situation _situation;
    private BananaAI.subSituation _subSituation;
    /// <summary>
    /// _previousSolution ends each FixedUpdate as a copy of _chosenSolution, so during the next
    /// frame it holds the last frame's choice, which the GoingToGetHurt branch uses to keep an
    /// ongoing block.
    /// </summary>
    private BananaAI.solution _chosenSolution;
    private BananaAI.solution _previousSolution;

    private ControlsScript _control;
    private Vector2 _position;
    private float _enemyDistance;
    private float _enemyHorizontalDistance;
    private float _enemyVerticalDistance;
    /// <summary>
    /// Seconds left until ChoseSolution may draw again; FixedUpdate counts it down by frame time.
    /// </summary>
    private float _currentDecisionTime;
    /// <summary>
    /// While a latency is positive ReadInput does not pick a new value for that axis; FixedUpdate
    /// counts both latencies down by frame time.
    /// </summary>
    private float _currentHorizontalLatency;
    private float _horizontalInputChosen;
    private float _currentVeticalLatency;
    /// <summary>
    /// Seconds a block keeps priority in the GoingToGetHurt branch; set to BlockDuration when Block
    /// is offered and zeroed when a counter or teleport replaces it.
    /// </summary>
    private float _currentBlockDuration;

    /// <summary>
    /// Candidate pool for ChoseSolution; entries can repeat, which raises the chance of that
    /// solution being drawn.
    /// </summary>
    private List<BananaAI.solution> _solutions = new List<BananaAI.solution>();
    /// <summary>
    /// Slot index of the attack ChooseMove picked: 0 normal, 1 skill1, 2 skill2, 3 ultra, and -1
    /// while none is picked.
    /// </summary>
    private int _counterMoveChosen = -1;

    /// <summary>
    /// Filled in UFE_OnGameBegin; for a CPU player none stays null afterwards, though one move may
    /// fill several slots.
    /// </summary>
    BananaAI.MoveData _normalAttack;
    BananaAI.MoveData _skill1;
    BananaAI.MoveData _skill2;
    BananaAI.MoveData _ultra;

    /// <summary>
    /// True only when the engine reports this player as CPU; FixedUpdate returns early otherwise.
    /// </summary>
    private bool _cpu;

    /// <summary>
    /// Period in seconds between rerolls of the _will flags in ChangeFrequency.
    /// </summary>
    private readonly float _frecuencyChanger = 0.1f;
    private float _currentFrequencyChangeTimer;

    /// <summary>
    /// Dice rolls renewed each period by ChangeFrequency; each gates whether the matching solution
    /// may enter the pool. When _calculateRange is false every range test treats attacks as in
    /// range.
    /// </summary>
    private bool _willBlock;
    private bool _willAttack;
    private bool _willCounter;
    private bool _willJump;
    private bool _willTeleport;
    private bool _willWalk;
    private bool _calculateRange;
    void Awake()
    {
        // Paired with the unsubscribe in OnDestroy so the handler is not called after this
        // component is destroyed.
        UFE.OnGameBegin += this.UFE_OnGameBegin;
    }

    void OnDestroy()
    {
        UFE.OnGameBegin -= this.UFE_OnGameBegin;
    }

    public void SetBehaviour(BananaAIData behaviour)
    {
        _behaviour = behaviour;
    }

    /// <summary>
    /// Runs at each game start: stores _control and _cpu, and for a CPU player rebuilds the attack
    /// slots and resets decision state; for a human player it stops after the CPU check.
    /// </summary>
    public void UFE_OnGameBegin(CharacterInfo player1, CharacterInfo player2, StageOptions stage)
    {
        _control = UFE.GetControlsScript(this.player);

        _cpu = UFE.GetCPU(this.player);
        if (!_cpu)
        {
            return;
        }
        _normalAttack = null;
        _skill1 = null;
        _skill2 = null;
        _ultra = null; 
        // Only the first move set is scanned and attacks with an empty buttonExecution are
        // skipped. The normal slot keeps the first Button1 attack found, while the other slots
        // keep the last matching attack because later matches overwrite them; attacks starting
        // with any other button are ignored.
        foreach (MoveInfo move in _control.myInfo.moves[0].attackMoves)
        {
            if (move.buttonExecution.Length > 0)
            {                
                if (move.buttonExecution[0] == ButtonPress.Button1)
                {
                    if (_normalAttack == null)
                    {
                        _normalAttack = new MoveData(move, move.buttonExecution[0]);
                    }
                }
                else if (move.buttonExecution[0] == ButtonPress.Button2)
                {
                    _skill1 = new MoveData(move, move.buttonExecution[0]);
                }
                else if (move.buttonExecution[0] == ButtonPress.Button3)
                {
                    _skill2 = new MoveData(move, move.buttonExecution[0]);
                }
                else if (move.buttonExecution[0] == ButtonPress.Button5)
                {
                    _ultra = new MoveData(move, move.buttonExecution[0]);
                }
            }
        }

        // The fallback is the first filled slot, in the order normal, skill1, skill2, ultra. Empty
        // slots copy it, so the same move can sit in several slots. If no attack uses these
        // buttons, all four hold a move that is never available.
        BananaAI.MoveData defaultMove = new BananaAI.MoveData(null, ButtonPress.Button1);
        if (_normalAttack != null)
        {
            defaultMove = _normalAttack;
        }
        else if (_skill1 != null)
        {
            defaultMove = _skill1;
        }
        else if (_skill2 != null)
        {
            defaultMove = _skill2;
        }
        else if (_ultra != null)
        {
            defaultMove = _ultra;
        }

        if (_normalAttack == null)
        {
            _normalAttack = defaultMove;
        }

        if (_skill1 == null)
        {
            _skill1 = defaultMove;
        }

        if (_skill2 == null)
        {
            _skill2 = defaultMove;
        }

        if (_ultra == null)
        {
            _ultra = defaultMove;
        }

        // ResetData leaves the state untouched unless SetBehaviour has already run.
        ResetData();
    }

    /// <summary>
    /// Rerolls every _will flag once per _frecuencyChanger seconds and only counts down by frame
    /// time in between. Block, jump and walk stay false while the move set disables them.
    /// </summary>
    private void ChangeFrequency()
    {
        if(_currentFrequencyChangeTimer > 0f)
        {
            _currentFrequencyChangeTimer -= Time.deltaTime;
        }
        else
        {
            _currentFrequencyChangeTimer = _frecuencyChanger;
            if(_control.myInfo.moves[0].basicMoves.blockEnabled)
            {
                _willBlock = Probability(_behaviour.BlockFrequency);
            }
            else
            {
                _willBlock = false;
            }

            _willAttack = Probability(_behaviour.AttackFrequency);

            _willCounter = Probability(_behaviour.CounterFrequency);

            if (_control.myInfo.moves[0].basicMoves.jumpEnabled)
            {
                _willJump =  Probability(_behaviour.JumpFrequency);
            }
            else
            {
                _willJump = false;
            }

            _willTeleport = Probability(_behaviour.TeleportFrequency);

            if (_control.myInfo.moves[0].basicMoves.moveEnabled)
            {
                _willWalk =  Probability(_behaviour.WalkFrequency);
            }
            else
            {
                _willWalk = false;
            }

            _calculateRange = Probability(_behaviour.AttackRangeAwareness);
        }
    }

    /// <summary>
    /// Random.Range with floats includes both ends, so the roll lies in 0 to 0.99: a comparer of 0
    /// or less never succeeds, one above 0.99 always does, and 0.5 succeeds about 0.5 / 0.99,
    /// roughly 51% of the time.
    /// </summary>
    private bool Probability(float comparer)
    {
        if (Random.Range(0.0f, 0.99f) < comparer)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears the decision state so the next match starts with nothing chosen or queued.
    /// </summary>
    public void ResetData()
    {
        if (!_behaviour)
        {
            return;
        }
        _situation = BananaAI.situation.None;
        _subSituation = BananaAI.subSituation.None;
        _solutions.Clear();
        _chosenSolution = BananaAI.solution.None;
        _previousSolution = BananaAI.solution.None;
        // The first delay is drawn from 0 to twice DecisionFrequency so it varies; with
        // DecisionFrequency 0.5 it falls between 0 and 1 second. Later waits are set to exactly
        // DecisionFrequency by ChoseSolution.
        _currentDecisionTime = UnityEngine.Random.Range(0f, _behaviour.DecisionFrequency * 2);
        _currentHorizontalLatency = 0;
        _currentVeticalLatency = 0;
        _counterMoveChosen = -1;
        _currentBlockDuration = _behaviour.BlockDuration;
        // A zero timer makes the first ChangeFrequency call roll the flags at once.
        _currentFrequencyChangeTimer = 0f;
        _willBlock = false;
        _willAttack = false;
        _willCounter = false;
        _willJump = false;
        _willTeleport = false;
        _willWalk = false;
        _calculateRange = false;
    }
    /// <summary>
    /// Answers one engine poll for a single input reference from the solution chosen in
    /// FixedUpdate; inputs it does not drive get InputEvents.Default. Horizontal values are latched
    /// for HorizontalInputLatency so repeated polls get the same answer.
    /// </summary>
    public override InputEvents ReadInput(InputReferences inputReference) 
    {
        // This check runs before the solution is looked at, so while the latch runs every
        // solution, None included, still receives the last horizontal value.
        if (_currentHorizontalLatency > 0 && inputReference.inputType == InputType.HorizontalAxis)
        {
            return new InputEvents(_horizontalInputChosen);
        }
        // Block holds Button4 and, when no latch is running, latches a horizontal value of
        // -mirror.
        if (_chosenSolution == BananaAI.solution.Block) 
        {
            if (inputReference.engineRelatedButton == ButtonPress.Button4) 
            {
                return new InputEvents(true);
            }
            else if (inputReference.inputType == InputType.HorizontalAxis && _currentHorizontalLatency <= 0)
            {
                _currentHorizontalLatency = _behaviour.HorizontalInputLatency;
                _horizontalInputChosen = -_control.mirror;
                return new InputEvents(_horizontalInputChosen);
            }
        }
        else if (_chosenSolution == BananaAI.solution.WalkForward)
        {
            if (inputReference.inputType == InputType.HorizontalAxis && _currentHorizontalLatency <= 0)
            {
                _currentHorizontalLatency = _behaviour.HorizontalInputLatency;
                _horizontalInputChosen = -_control.mirror;
                return new InputEvents(_horizontalInputChosen);
            }
        }
        else if (_chosenSolution == BananaAI.solution.WalkBackward)
        {
            // WalkBackward latches +mirror, the opposite sign of WalkForward.
            if (inputReference.inputType == InputType.HorizontalAxis && _currentHorizontalLatency <= 0)
            {
                _currentHorizontalLatency = _behaviour.HorizontalInputLatency;
                _horizontalInputChosen = _control.mirror;
                return new InputEvents(_horizontalInputChosen);
            }
        }
        else if (_chosenSolution == BananaAI.solution.Jump ||
            _chosenSolution == BananaAI.solution.JumpBackward ||
            _chosenSolution == BananaAI.solution.JumpForward) 
        {
            // The jump is pressed at most once per VerticalInputLatency and only while the physics
            // allows a jump.
            if (inputReference.inputType == InputType.VerticalAxis &&
                _currentVeticalLatency <= 0 && _control.myPhysicsScript.CanJump)
            {
                _currentVeticalLatency = _behaviour.VerticalInputLatency;
                return new InputEvents(1.0f);
            }
            // For plain Jump the latch is still started but no value is set or returned here, so
            // later horizontal polls in that window return whatever _horizontalInputChosen last
            // held.
            if (inputReference.inputType == InputType.HorizontalAxis &&
                _currentHorizontalLatency <= 0)
            {
                _currentHorizontalLatency = _behaviour.HorizontalInputLatency;
                if (_chosenSolution == BananaAI.solution.JumpBackward) 
                {
                    _horizontalInputChosen = _control.mirror;
                    return new InputEvents(_horizontalInputChosen);
                }
                else if (_chosenSolution == BananaAI.solution.JumpForward)
                {
                    _horizontalInputChosen = -_control.mirror;
                    return new InputEvents(_horizontalInputChosen);
                }
            }
        }
        else if (_chosenSolution == BananaAI.solution.Counter)
        {
            // Attack solutions defer to ChooseMove with the flag each one requires: none for
            // Counter, BlockBreaker, Invincible or Teleport.
            return ChooseMove(inputReference, false, false, false);
        }
        else if (_chosenSolution == BananaAI.solution.BlockBreak)
        {
            return ChooseMove(inputReference, true, false, false);
        }
        else if (_chosenSolution == BananaAI.solution.CounterInvincible)
        {
            return ChooseMove(inputReference, false, false, true);
        }
        else if (_chosenSolution == BananaAI.solution.Teleport)
        {
            return ChooseMove(inputReference, false, true, false);
        }
        return InputEvents.Default; 
    }

    /// <summary>
    /// Picks one eligible slot when none is picked, then waits for the engine to poll that slot's
    /// button and presses it once, clearing the pick and the solution. With no eligible slot the
    /// pick stays -1 and is retried on the next poll.
    /// </summary>
    private InputEvents ChooseMove(InputReferences inputReference, bool blockBreak, bool teleport, bool invincible)
    {
        if (_counterMoveChosen == -1)
        {
            List<int> possibleCounterMoves = new List<int>();
            if (_normalAttack.Available(_control))
            {
                // With range awareness off the distance test is skipped; with it on, a move with
                // Distance 5 qualifies at an enemy distance of 5 but not at 5.1.
                if (_enemyDistance <= _normalAttack.MoveInfo.bananaAIData.Distance || !_calculateRange)
                {
                    if (MoveCriteria(_normalAttack, blockBreak, teleport, invincible))
                    {
                        possibleCounterMoves.Add(0);
                    }
                }
            }
            if (_skill1.Available(_control))
            {
                if (_enemyDistance <= _skill1.MoveInfo.bananaAIData.Distance || !_calculateRange)
                {
                    if (MoveCriteria(_skill1, blockBreak, teleport, invincible))
                    {
                        possibleCounterMoves.Add(1);
                    }
                }
            }
            if (_skill2.Available(_control))
            {
                if (_enemyDistance <= _skill2.MoveInfo.bananaAIData.Distance || !_calculateRange)
                {
                    if (MoveCriteria(_skill2, blockBreak, teleport, invincible))
                    {
                        possibleCounterMoves.Add(2);
                    }
                }
            }
            if (_ultra.Available(_control))
            {
                if (_enemyDistance <= _ultra.MoveInfo.bananaAIData.Distance || !_calculateRange)
                {
                    if (MoveCriteria(_ultra, blockBreak, teleport, invincible))
                    {
                        possibleCounterMoves.Add(3);
                    }
                }
            }

            if  (possibleCounterMoves.Count > 0)
            {
                // Random.Range with ints excludes the upper bound: with slots [1, 3] eligible it
                // draws index 0 or 1, giving skill1 or ultra. A move copied into several slots is
                // listed once per slot and so is more likely.
                _counterMoveChosen = possibleCounterMoves[Random.Range(0, possibleCounterMoves.Count)];
            }
        }
        // Polls of other buttons, or of this button for another slot, return Default, so only the
        // picked slot's button is pressed.
        if (inputReference.engineRelatedButton == ButtonPress.Button1 && _counterMoveChosen == 0)
        {
            _counterMoveChosen = -1;
            ClearSolution();
            return new InputEvents(true);
        }
        else if (inputReference.engineRelatedButton == ButtonPress.Button2 && _counterMoveChosen == 1)
        {
            _counterMoveChosen = -1;
            ClearSolution();
            return new InputEvents(true);
        }
        else if (inputReference.engineRelatedButton == ButtonPress.Button3 && _counterMoveChosen == 2)
        {
            _counterMoveChosen = -1;
            ClearSolution();
            return new InputEvents(true);
        }
        else if (inputReference.engineRelatedButton == ButtonPress.Button5 && _counterMoveChosen == 3)
        {
            _counterMoveChosen = -1;
            ClearSolution();
            return new InputEvents(true);
        }
        return InputEvents.Default;
    }

    /// <summary>
    /// Each true flag demands the matching flag on the move; with all three false, as for Counter,
    /// any move passes.
    /// </summary>
    private bool MoveCriteria(BananaAI.MoveData move, bool blockBreak, bool teleport, bool invincible)
    {
        if(blockBreak && !move.MoveInfo.bananaAIData.BlockBreaker)
        {
            return false;
        }
        if (teleport && !move.MoveInfo.bananaAIData.Teleport)
        {
            return false;
        }
        if (invincible && !move.MoveInfo.bananaAIData.Invincible)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Tests projectiles already in flight. The straight-line gap is reduced by speed times
    /// ProjectilesSpeedEvadeFactor minus half the hit box radius, so faster projectiles count as
    /// nearer. Example: gap 10, speed 20, factor 0.3, radius 1 gives 10 - (6 - 0.5) = 4.5, not
    /// below 4. Returns at the first threat and sets GoingToGetHurt as a side effect.
    /// </summary>
    private bool CheckProjectiles(List<ProjectileMoveScript> projectiles)
    {
        for(int i = 0; i < projectiles.Count; i++)
        {
            ProjectileMoveScript projectile = projectiles[i];
            Vector2 projectileDistanceChars = _position - (Vector2)(projectile.transform.position);
            float projectileDistanceChar = projectileDistanceChars.magnitude;
            float evadingDistance = (projectile.Speed * _behaviour.ProjectilesSpeedEvadeFactor) - (projectile.hitBox.radius * 0.5f);
            projectileDistanceChar -= evadingDistance;
            // The vertical term is the vertical gap multiplied by half the hit box radius, and
            // must stay below 1.7 while the adjusted gap is below 4.
            float projectileYDistance = System.Math.Abs(projectileDistanceChars.y) * ((float)projectile.hitBox.radius * 0.5f);
            if (projectileDistanceChar < 4 && projectileYDistance < 1.7f)
            {
                _subSituation = BananaAI.subSituation.GoingToGetHurt;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests the projectiles listed on the opponent's current move. It uses the distance between
    /// the fighters rather than a projectile position, subtracts both half the radius and the speed
    /// term, and treats a result below 6 as a threat, setting GoingToGetHurt.
    /// </summary>
    private bool CheckProjectiles(Projectile[] projectiles)
    {
        for (int i = 0; i < projectiles.Length; i++)
        {
            Projectile projectile = projectiles[i];
            float projectileDistanceChar = _enemyDistance;
            float evadingDistance = (projectile.hitBox.radius * 0.5f) + (projectile.speed * _behaviour.ProjectilesSpeedEvadeFactor);
            projectileDistanceChar -= evadingDistance;
            if (projectileDistanceChar < 6)
            {
                _subSituation = BananaAI.subSituation.GoingToGetHurt;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the smallest gap adjusted as in CheckProjectiles, or 10000 when the list is empty.
    /// </summary>
    private float NearestProjectile(List<ProjectileMoveScript> projectiles)
    {
        float nearest = 10000;
        for (int i = 0; i < projectiles.Count; i++)
        {
            ProjectileMoveScript projectile = projectiles[i];
            Vector2 projectileDistanceChars = _position - (Vector2)(projectile.transform.position);
            float projectileDistanceChar = projectileDistanceChars.magnitude;
            float evadingDistance = (projectile.Speed * _behaviour.ProjectilesSpeedEvadeFactor) - (projectile.hitBox.radius * 0.5f);
            projectileDistanceChar -= evadingDistance;
            if (projectileDistanceChar < nearest)
            {
                nearest = projectileDistanceChar;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Reports a threat when the fighters' distance, less half the radius of any hurt box in the
    /// opponent's move, drops below 6; distance 7 and radius 3 give 5.5. Unlike CheckProjectiles it
    /// leaves _subSituation alone.
    /// </summary>
    private bool CheckHitBoxes(Hit[] hitboxes)
    {
        float distanceFromChars = _enemyDistance;
        float distance = 0;
        foreach (Hit hit in hitboxes)
        {
            foreach (var hurtBox in hit.hurtBoxes)
            {
                float hurtBoxRadius = hurtBox.radius;
                distance = (distanceFromChars - (hurtBoxRadius * .5f));
                if (distance < 6)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the smallest such distance, or 10000 when there are no hurt boxes.
    /// </summary>
    private float NearestHitBoxes(Hit[] hitboxes)
    {
        float nearest = 10000;
        float distanceFromChars = _enemyDistance;
        float distance = 0;
        foreach (Hit hit in hitboxes)
        {
            foreach (var hurtBox in hit.hurtBoxes)
            {
                float hurtBoxRadius = hurtBox.radius;
                distance = (distanceFromChars - (hurtBoxRadius * .5f));
                if (distance < nearest)
                {
                    nearest = distance;
                }
            }
        }
        return nearest;
    }
    /// <summary>
    /// Teleport availability ignores range; any usable slot with the Teleport flag is enough.
    /// </summary>
    private bool AvailableTeleports()
    {
        if ((_normalAttack.Available(_control) && _normalAttack.MoveInfo.bananaAIData.Teleport)
        || (_skill1.Available(_control) && _skill1.MoveInfo.bananaAIData.Teleport)
        || (_skill2.Available(_control) && _skill2.MoveInfo.bananaAIData.Teleport)
        || (_ultra.Available(_control) && _ultra.MoveInfo.bananaAIData.Teleport))
        {
            return true;
        }
        return false;
    }

    private void AddTeleports()
    {
        if (AvailableTeleports())
        {
            _solutions.Add(BananaAI.solution.Teleport);
        }
    }

    /// <summary>
    /// AddCounters, AddInvincibleCounters and AddBlockBreakers each add their solution once when a
    /// usable slot in range has the required flag, the same tests ChooseMove applies later, so
    /// ChooseMove finds a move unless gauge, cooldown or distance change in between.
    /// </summary>
    private void AddCounters()
    {
        if ((_normalAttack.Available(_control) && (_normalAttack.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill1.Available(_control) && (_skill1.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill2.Available(_control) && (_skill2.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_ultra.Available(_control) && (_ultra.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange)))
        {
            _solutions.Add(BananaAI.solution.Counter);
        }
    }

    private void AddInvincibleCounters()
    {
        if ((_normalAttack.Available(_control) && _normalAttack.MoveInfo.bananaAIData.Invincible && (_normalAttack.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill1.Available(_control) && _skill1.MoveInfo.bananaAIData.Invincible && (_skill1.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill2.Available(_control) && _skill2.MoveInfo.bananaAIData.Invincible && (_skill2.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_ultra.Available(_control) && _ultra.MoveInfo.bananaAIData.Invincible && (_ultra.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange)))
        {
            _solutions.Add(BananaAI.solution.CounterInvincible);
        }
    }

    private void AddBlockBreakers()
    {
        if ((_normalAttack.Available(_control) && _normalAttack.MoveInfo.bananaAIData.BlockBreaker && (_normalAttack.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill1.Available(_control) && _skill1.MoveInfo.bananaAIData.BlockBreaker && (_skill1.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill2.Available(_control) && _skill2.MoveInfo.bananaAIData.BlockBreaker && (_skill2.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_ultra.Available(_control) && _ultra.MoveInfo.bananaAIData.BlockBreaker && (_ultra.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange)))
        {
            _solutions.Add(BananaAI.solution.BlockBreak);
        }
    }

    private bool AvailableBlockBreakers()
    {
        if ((_normalAttack.Available(_control) && _normalAttack.MoveInfo.bananaAIData.BlockBreaker && (_normalAttack.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill1.Available(_control) && _skill1.MoveInfo.bananaAIData.BlockBreaker && (_skill1.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill2.Available(_control) && _skill2.MoveInfo.bananaAIData.BlockBreaker && (_skill2.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_ultra.Available(_control) && _ultra.MoveInfo.bananaAIData.BlockBreaker && (_ultra.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange)))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Runs only when the decision timer has expired and restarts it even when nothing is drawn. A
    /// solution already chosen is never replaced here; it stays until ClearSolution resets it to
    /// None.
    /// </summary>
    private void ChoseSolution()
    {
        if (_currentDecisionTime <= 0)
        {
            _currentDecisionTime = _behaviour.DecisionFrequency;
            if (_solutions.Count > 0 && _chosenSolution == BananaAI.solution.None)
            {
                // The branch requires _chosenSolution to be None, so this stores None until the
                // end of FixedUpdate copies the new choice.
                _previousSolution = _chosenSolution;
                _chosenSolution = _solutions[Random.Range(0, _solutions.Count)];
            }
        }
    }

    /// <summary>
    /// Drops the choice and the pool together so the next draw uses a freshly built pool.
    /// </summary>
    private void ClearSolution()
    {
        _chosenSolution = BananaAI.solution.None;
        _solutions.Clear();
    }

    public bool AvailableAttackInRange()
    {
        if ((_normalAttack.Available(_control) && (_normalAttack.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill1.Available(_control) && (_skill1.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_skill2.Available(_control) && (_skill2.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange))
        || (_ultra.Available(_control) && (_ultra.MoveInfo.bananaAIData.Distance >= _enemyDistance || !_calculateRange)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares each move's Distance with twice the absolute horizontal gap: at a gap of -3 the
    /// test value is 6, so Distance 5 fails and 6 passes.
    /// </summary>
    public bool AvailableAttackInRangeHorizontal()
    {
        float enemyHorizontalDistanceAbs = Mathf.Abs(_enemyHorizontalDistance) * 2;
        if ((_normalAttack.Available(_control) && (_normalAttack.MoveInfo.bananaAIData.Distance >= enemyHorizontalDistanceAbs || !_calculateRange))
        || (_skill1.Available(_control) && (_skill1.MoveInfo.bananaAIData.Distance >= enemyHorizontalDistanceAbs || !_calculateRange))
        || (_skill2.Available(_control) && (_skill2.MoveInfo.bananaAIData.Distance >= enemyHorizontalDistanceAbs || !_calculateRange))
        || (_ultra.Available(_control) && (_ultra.MoveInfo.bananaAIData.Distance >= enemyHorizontalDistanceAbs || !_calculateRange)))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Each physics step counts timers down, rerolls tendencies, measures the opponent, grades
    /// threats, rebuilds the pool for the current case and lets ChoseSolution draw. Returns early
    /// outside a fight, while paused, for human players, or before _control and _behaviour are set.
    /// </summary>
    void FixedUpdate()
    {
        if (!GameManager.Instance.Fighting)
        {
            return;
        }
        if (UFE.isPaused())
        {
            return;
        }
        if (!_cpu)
        {
            return;
        }
        if (!_control)
        {
            return;
        }
        if (!_behaviour)
        {
            return;
        }
        if (_currentDecisionTime > 0)
        {
            _currentDecisionTime -= Time.deltaTime;
        }
        ChangeFrequency();
        // Gaps are opponent minus self, so a positive vertical gap means the opponent is higher
        // and the sign of the horizontal gap shows its side.
        _position = _control.EquipmentBase.Center;
        _enemyDistance = (_position - (Vector2)(_control.OpControlsScript.EquipmentBase.Center)).magnitude;
        _enemyVerticalDistance = _control.OpControlsScript.EquipmentBase.Center.y - _position.y;
        _enemyHorizontalDistance = _control.OpControlsScript.EquipmentBase.Center.x - _position.x;
        bool potentialProjectiles = false;
        bool potentialHits = false;
        bool unblockable = false;
        if (CheckProjectiles(_control.OpControlsScript.projectiles))
        {
            potentialProjectiles = true;
        }
        if (_control.OpControlsScript.currentMove)
        {
            _situation = BananaAI.situation.EnemyAttacking;
            // Entering this block needs a hurt box within 6 or a positive Distance on the move,
            // but a hit is expected only when that Distance also reaches the current gap; a
            // BlockBreaker move marks the attack unblockable.
            if ((CheckHitBoxes(_control.OpControlsScript.currentMove.hits)) || (_control.OpControlsScript.currentMove.bananaAIData.Distance > 0))
            {
                if (_control.OpControlsScript.currentMove.bananaAIData.Distance >= _enemyDistance) { potentialHits = true; }
                if (_control.OpControlsScript.currentMove.bananaAIData.BlockBreaker)
                {
                    unblockable = true;
                }
            }
            if (CheckProjectiles(_control.OpControlsScript.currentMove.projectiles))
            {
                potentialProjectiles = true;
            }
        }
        else
        {
            _situation = BananaAI.situation.None;
        }

        // The threat state is recomputed every frame, and the stun check after it overrides it
        // with GettingHurt.
        if (potentialProjectiles || potentialHits) { _subSituation = BananaAI.subSituation.GoingToGetHurt; }
        else if (_subSituation == BananaAI.subSituation.GoingToGetHurt) { _subSituation = BananaAI.subSituation.None; }

        if (_control.currentSubState == SubStates.Stunned) { _subSituation = BananaAI.subSituation.GettingHurt; }
        else if (_subSituation == BananaAI.subSituation.GettingHurt) { _subSituation = BananaAI.subSituation.None; }
        // Committed attack solutions are abandoned once no usable attack is in range.
        if (_chosenSolution == BananaAI.solution.Counter || _chosenSolution == BananaAI.solution.CounterInvincible ||
            _chosenSolution == BananaAI.solution.Teleport || _chosenSolution == BananaAI.solution.BlockBreak)
        {
            if (!AvailableAttackInRange())
            {
                ClearSolution();
            }
        }

        // Stun response: a pool is built only when grounded, nothing is queued and no escape is
        // already chosen; offering Block restarts the block timer.
        if (_subSituation == BananaAI.subSituation.GettingHurt &&
            _chosenSolution != BananaAI.solution.Block &&
            _chosenSolution != BananaAI.solution.CounterInvincible &&
            _chosenSolution != BananaAI.solution.Teleport &&
            _solutions.Count == 0 && _control.myPhysicsScript.IsGrounded())
        {
            _counterMoveChosen = -1;
            _solutions.Clear();
            if (_willBlock)
            {
                _solutions.Add(BananaAI.solution.Block);
                _currentBlockDuration = _behaviour.BlockDuration;
            }
            if (_willTeleport)
            {
                AddTeleports();
            }
            if (_willCounter)
            {
                AddInvincibleCounters();
            }
        }
        else if (_subSituation == BananaAI.subSituation.GoingToGetHurt)
        {
            // A block in progress, or one chosen on the previous frame, is kept unless an in-range
            // invincible counter or a teleport can replace it, which zeroes the block timer.
            // Otherwise Block is reasserted and its timer counts down.
            if ((_chosenSolution == BananaAI.solution.Block && _currentBlockDuration > 0) || _previousSolution == BananaAI.solution.Block)
            {
                _solutions.Clear();
                if (_willCounter && AvailableAttackInRange())
                {
                    AddInvincibleCounters();
                    _currentBlockDuration = 0;
                }
                else if (_willTeleport && AvailableTeleports())
                {
                    AddTeleports();
                    _currentBlockDuration = 0;
                }
                else
                {
                    _chosenSolution = BananaAI.solution.Block;
                    _currentBlockDuration -= Time.deltaTime;
                }
            }            
            else
            {
                // Builds a fresh evasion pool: Block needs ground and a blockable attack, and
                // walking or jumping backward also need the block roll.
                ClearSolution();
                if (potentialProjectiles || potentialHits)
                {
                    if (_control.myPhysicsScript.IsGrounded() && _willBlock && !unblockable)
                    {
                        _solutions.Add(BananaAI.solution.Block);
                        _currentBlockDuration = _behaviour.BlockDuration;
                    }
                    if (_willWalk && _willBlock)
                    {
                        _solutions.Add(BananaAI.solution.WalkBackward);
                    }
                    if (_willJump && _control.myPhysicsScript.CanJump && _willBlock)
                    {
                        _solutions.Add(BananaAI.solution.JumpBackward);
                    }
                    if(_willTeleport)
                    {
                        AddTeleports();
                    }
                    if (_willCounter)
                    {
                        AddInvincibleCounters();
                    }
                    
                }
                // Projectile-only threats are jumped when the opponent is 3 to 15 units away. The
                // count is the larger of live projectiles and those on the current move: one
                // offers Jump and JumpForward, two or three only JumpForward, four or more
                // nothing.
                if (potentialProjectiles && !potentialHits)
                {
                    if (_control.myPhysicsScript.CanJump && _enemyDistance > 3 && _enemyDistance < 15)
                    {
                        int numberOfProjectilesToAvoid = _control.OpControlsScript.projectiles.Count;
                        if (_control.OpControlsScript.currentMove)
                        {
                            if (_control.OpControlsScript.currentMove.projectiles.Length > numberOfProjectilesToAvoid)
                            {
                                numberOfProjectilesToAvoid = _control.OpControlsScript.currentMove.projectiles.Length;
                            }
                        }
                        if (_willJump)
                        {
                            if (numberOfProjectilesToAvoid == 1)
                            {
                                _solutions.Add(BananaAI.solution.Jump);
                            }
                            if (numberOfProjectilesToAvoid < 4)
                            {
                                _solutions.Add(BananaAI.solution.JumpForward);
                            }
                        }
                    }
                }
                else if (!potentialProjectiles && potentialHits && _willJump && _willBlock)
                {
                    // Melee-only threats between 4 and 6 units add JumpBackward; if the earlier
                    // step already added it, the pool holds it twice and it is drawn more often.
                    if (_enemyDistance > 4 && _enemyDistance < 6)
                    {
                        _solutions.Add(BananaAI.solution.JumpBackward);
                    }
                }                
            }
        }
        else if (_situation == BananaAI.situation.None && _chosenSolution != BananaAI.solution.Counter
            && _chosenSolution != BananaAI.solution.CounterInvincible && _chosenSolution != BananaAI.solution.BlockBreak)
        {
            _situation = BananaAI.situation.AttackingEnemy;
            // Opponent higher than VerticalAccuracy and an attack in range: offer jumps to reach
            // it.
            if ((_enemyVerticalDistance > _behaviour.VerticalAccuracy && _control.myPhysicsScript.CanJump && _control.OpControlsScript.currentMove == null) && AvailableAttackInRange())
            {
                if (_willJump)
                {
                    ClearSolution();
                    _solutions.Add(BananaAI.solution.Jump);
                    _solutions.Add(BananaAI.solution.JumpForward);
                }
            }
            else if (!AvailableAttackInRangeHorizontal() && _chosenSolution != BananaAI.solution.WalkForward && _chosenSolution != BananaAI.solution.JumpForward)
            {
                ClearSolution();
                if (_willWalk)
                {
                    _solutions.Add(BananaAI.solution.WalkForward);
                }
                if (_willWalk && _willJump && _control.myPhysicsScript.CanJump)
                {
                    _solutions.Add(BananaAI.solution.JumpForward);
                }
                if(_willTeleport)
                {
                    AddTeleports();
                }
            }
            else if (Mathf.Abs(_enemyVerticalDistance) <= _behaviour.VerticalAccuracy && AvailableAttackInRange())
            {
                // blockProbability stays 1 unless the opponent is blocking or down, so with
                // BlockAwareness at most 1 plain and invincible counters are offered; against a
                // guard a roll decides. With BlockAwareness 0.7 a roll of 0.4 offers block
                // breakers and 0.8 offers counters.
                float blockProbability = 1f;
                ClearSolution();
                if (_control.OpControlsScript.isBlocking || _control.OpControlsScript.currentState == PossibleStates.Down)
                {
                    blockProbability = Random.Range(0f, 0.99f);
                }
                if (blockProbability >= _behaviour.BlockAwareness) 
                {
                    if (_willAttack)
                    {
                        AddCounters();
                        AddInvincibleCounters();
                    }
                }
                else
                {
                    if (AvailableBlockBreakers() && _willAttack)
                    {
                        AddBlockBreakers();
                    }
                }
            }
        }
        // Once no threat remains a held block is dropped together with the threat state.
        if (_subSituation == BananaAI.subSituation.GoingToGetHurt || _subSituation == BananaAI.subSituation.GettingHurt)
        {
            if (!potentialProjectiles && !potentialHits && _chosenSolution == BananaAI.solution.Block)
            {
                _subSituation = BananaAI.subSituation.None;
                ClearSolution();
            }
        }
        if (_chosenSolution == BananaAI.solution.Counter) 
        {
            if (AvailableAttackInRange() || !_calculateRange)
            {
                ClearSolution();
            }
        } 
        else if (_chosenSolution == BananaAI.solution.CounterInvincible)
        {
            if (AvailableAttackInRange())
            {
                ClearSolution();
            }
        }
        // AttackingEnemy lasts only while the pool has candidates.
        if (_situation == BananaAI.situation.AttackingEnemy && _solutions.Count == 0)
        {
            _situation = BananaAI.situation.None;
        }
        // The draw happens after the pool is built; the latches then count down before the next
        // ReadInput polls.
        ChoseSolution();
        if (_currentHorizontalLatency > 0)
        {
            _currentHorizontalLatency -= Time.deltaTime;
        }
        if (_currentVeticalLatency > 0)
        {
            _currentVeticalLatency -= Time.deltaTime;
        }
        // Read by the GoingToGetHurt branch on the next frame.
        _previousSolution = _chosenSolution;
    }
}
